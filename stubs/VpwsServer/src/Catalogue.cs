// Stands in for the catalogue web service (VPWS): the operations themselves, answering in the <vpwsout> form
// ServiceConnector reads. Users, groups and profiles come from data files; items and sessions live in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace VpwsServer
{
    public class Catalogue
    {
        public const int ErrorNone = 0;
        public const int ErrorLoginFailed = 1;
        public const int ErrorSessionInvalid = 2;
        public const int ErrorNotFound = 3;
        public const int ErrorExists = 4;
        public const int ErrorBadRequest = 5;
        public const int ErrorNotMember = 6;
        public const int ErrorUnknownOperation = 7;
        public const int ErrorNotPublisher = 8;

        public const string VallerelNamespace = "http://schemas.mellevex.com/2009/Vallerel/";

        private class Session
        {
            public string Key;
            public XElement User;
        }

        private class Failure : Exception
        {
            public int Code;
            public Failure(int code, string message) : base(message) { Code = code; }
        }

        private readonly object _Sync = new object();
        private readonly XElement _Users;
        private readonly XElement _Groups;
        private readonly XElement _Profiles;
        private readonly Dictionary<string, Session> _Sessions = new Dictionary<string, Session>();
        private readonly List<XElement> _Items = new List<XElement>();

        public Catalogue(string dataFolder)
        {
            _Users = XDocument.Load(Path.Combine(dataFolder, "users.xml")).Root;
            _Groups = XDocument.Load(Path.Combine(dataFolder, "groups.xml")).Root;
            _Profiles = XDocument.Load(Path.Combine(dataFolder, "profiles.xml")).Root;
        }

        /// <summary>
        /// Adds the items of a Vallerel document to the catalogue; "{files}" in it becomes filesUri, the
        /// address the service serves its files under.
        /// </summary>
        public void LoadItems(string path, string filesUri)
        {
            XElement root = XElement.Parse(File.ReadAllText(path).Replace("{files}", filesUri));
            lock (_Sync)
                _Items.AddRange(root.Elements().Where(e => e.Name.LocalName == "Item"));
        }

        public int ItemCount { get { lock (_Sync) return _Items.Count; } }

        /// <summary>
        /// Runs one operation and returns the whole reply document.
        /// </summary>
        public string Execute(string op, Arguments args)
        {
            List<XElement> content = new List<XElement>();
            int code = ErrorNone;
            string description = string.Empty;
            try
            {
                lock (_Sync)
                {
                    switch (op.ToLowerInvariant())
                    {
                        case "login": _Login(args, content); break;
                        case "logout": _Sessions.Remove(_Session(args).Key); break;
                        case "get": _Get(args, content); break;
                        case "list": _List(args, content); break;
                        case "put": _Put(args, false); break;
                        case "update": _Put(args, true); break;
                        case "delete": _Delete(args); break;
                        case "getprofile": _GetProfile(args, content); break;
                        case "getgroupstatistics": _GroupStatistics(args, content); break;
                        case "getgrouppublishaccountinfo": _PublishInfo(args, content); break;
                        case "verifyuser": _VerifyUser(args); break;
                        default: throw new Failure(ErrorUnknownOperation, "Unknown operation: " + op);
                    }
                }
            }
            catch (Failure f)
            {
                code = f.Code;
                description = f.Message;
                content.Clear();
            }
            catch (System.Xml.XmlException x)
            {
                code = ErrorBadRequest;
                description = "Malformed document: " + x.Message;
                content.Clear();
            }

            XElement reply = new XElement("vpwsout",
                new XElement("errormessage",
                    new XElement("errordesc", description),
                    new XElement("errorcode", code),
                    new XElement("timestamp", DateTime.Now.ToString("s", CultureInfo.InvariantCulture))),
                content);
            return reply.ToString(SaveOptions.DisableFormatting);
        }

        #region operations
        private void _Login(Arguments args, List<XElement> content)
        {
            string password = args["password"];
            XElement user = _Users.Elements("user").FirstOrDefault(u =>
                string.Equals((string)u.Attribute("name"), args["username"], StringComparison.OrdinalIgnoreCase));
            if (user == null || password == null || !string.Equals((string)user.Attribute("password"), password, StringComparison.OrdinalIgnoreCase))
                throw new Failure(ErrorLoginFailed, "Invalid username or password");
            string domain = (string)user.Attribute("domain");
            if (!string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(args["domain"]) && !string.Equals(domain, args["domain"], StringComparison.OrdinalIgnoreCase))
                throw new Failure(ErrorLoginFailed, "User does not belong to domain " + args["domain"]);

            Session session = new Session() { Key = Guid.NewGuid().ToString("N"), User = user };
            _Sessions[session.Key] = session;

            content.Add(new XElement("vpwslogin", new XElement("sessionkey", session.Key)));
            content.Add(new XElement("personalist", _Personas(user).Select(a => new XElement("persona", a))));
        }

        private void _Get(Arguments args, List<XElement> content)
        {
            _Session(args);
            string type = args["Type"];
            XElement item = _Find(args["Publisher"], args["Name"]);
            if (item == null || (!string.IsNullOrEmpty(type) && !_Types(item).Contains(type, StringComparer.OrdinalIgnoreCase)))
                throw new Failure(ErrorNotFound, "No item named " + args["Name"] + " published by " + args["Publisher"]);
            content.Add(new XElement("getresults", new XElement(XName.Get("Vallerel", VallerelNamespace), new XElement(item))));
        }

        private void _List(Arguments args, List<XElement> content)
        {
            _Session(args);
            IEnumerable<XElement> items = _Items;

            string publishedBy = args["PublishedBy"], group = args["PublisherGroup"], context = args["Context"];
            string tag = args["TaggedAs"], nameLike = args["NameLike"], types = args["Type"];
            if (!string.IsNullOrEmpty(publishedBy))
                items = items.Where(i => _Equals(_Attr(i, "Publisher"), publishedBy));
            if (!string.IsNullOrEmpty(group))
                items = items.Where(i => _PublisherGroups(i).Contains(group, StringComparer.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(context))
                items = items.Where(i => _Equals(_Attr(i, "Context"), context));
            if (!string.IsNullOrEmpty(nameLike))
            {
                string part = nameLike.Trim('%', '*');
                items = items.Where(i => (_Attr(i, "Name") ?? string.Empty).IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (!string.IsNullOrEmpty(tag))
                items = items.Where(i => _Tags(i).Contains(tag, StringComparer.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(types))
            {
                string[] wanted = types.Split('|');
                items = items.Where(i => _Types(i).Intersect(wanted, StringComparer.OrdinalIgnoreCase).Any());
            }
            if (!string.IsNullOrEmpty(args["StartDate"]))
            {
                DateTime start = _ParseArgDate(args["StartDate"]);
                items = items.Where(i => _Date(i, "Created") >= start);
            }
            if (!string.IsNullOrEmpty(args["EndDate"]))
            {
                DateTime end = _ParseArgDate(args["EndDate"]);
                items = items.Where(i => _Date(i, "Created") <= end);
            }

            string sortField = string.IsNullOrEmpty(args["SortField"]) ? "Name" : args["SortField"];
            bool descending = string.Equals(args["SortOrder"], "DESC", StringComparison.OrdinalIgnoreCase);
            List<XElement> sorted;
            switch (sortField.ToLowerInvariant())
            {
                case "createddate": sorted = _Sort(items, i => _Date(i, "Created"), descending); break;
                case "modifieddate": sorted = _Sort(items, i => _Date(i, "Modified"), descending); break;
                case "name": case "publisher":
                    sorted = _Sort(items, i => (_Attr(i, sortField) ?? string.Empty).ToLowerInvariant(), descending); break;
                case "publishergroup": sorted = _Sort(items, i => (_PublisherGroups(i).FirstOrDefault() ?? string.Empty).ToLowerInvariant(), descending); break;
                case "type": sorted = _Sort(items, i => (_Types(i).FirstOrDefault() ?? string.Empty).ToLowerInvariant(), descending); break;
                default: throw new Failure(ErrorBadRequest, "Unknown sort field " + sortField);
            }

            int limit;
            if (int.TryParse(args["Limit"], out limit) && limit > 0)
                sorted = sorted.Take(limit).ToList();

            content.Add(new XElement("listresults", sorted.Select(i => new XElement(i))));
        }

        private void _Put(Arguments args, bool update)
        {
            Session session = _Session(args);
            string xml = args["VallerelXML"];
            if (string.IsNullOrEmpty(xml))
                throw new Failure(ErrorBadRequest, "No VallerelXML posted");
            List<XElement> posted = XDocument.Parse(xml).Root.Elements().Where(e => e.Name.LocalName == "Item").ToList();
            if (posted.Count == 0)
                throw new Failure(ErrorBadRequest, "The posted document holds no item");

            foreach (XElement item in posted)
            {
                string publisher = _Attr(item, "Publisher"), name = _Attr(item, "Name");
                if (string.IsNullOrEmpty(publisher) || string.IsNullOrEmpty(name))
                    throw new Failure(ErrorBadRequest, "An item needs a Publisher and a Name");
                _CheckPublisher(session, publisher);
                XElement existing = _Find(publisher, name);
                if (update && existing == null)
                    throw new Failure(ErrorNotFound, "No item named " + name + " published by " + publisher + " to update");
                if (!update && existing != null)
                    throw new Failure(ErrorExists, "An item named " + name + " is already published by " + publisher);
            }
            foreach (XElement item in posted)
            {
                XElement existing = _Find(_Attr(item, "Publisher"), _Attr(item, "Name"));
                if (existing != null)
                    _Items.Remove(existing);
                _Items.Add(new XElement(item));
            }
        }

        private void _Delete(Arguments args)
        {
            _CheckPublisher(_Session(args), args["Publisher"]);
            XElement item = _Find(args["Publisher"], args["Name"]);
            if (item == null)
                throw new Failure(ErrorNotFound, "No item named " + args["Name"] + " published by " + args["Publisher"]);
            _Items.Remove(item);
        }

        private void _GetProfile(Arguments args, List<XElement> content)
        {
            _Session(args);
            XElement persona = _Persona(args["Alias"]);
            if (persona == null)
                throw new Failure(ErrorNotFound, "No persona " + args["Alias"]);
            content.Add(new XElement("getprofileresult", new XElement(_Profiles.Name, _Profiles.Attributes(), new XElement(persona))));
        }

        private void _GroupStatistics(Arguments args, List<XElement> content)
        {
            XElement group = _MemberGroup(_Session(args), args["GroupName"]);
            List<XElement> items = _Items.Where(i => _PublisherGroups(i).Contains((string)group.Attribute("name"), StringComparer.OrdinalIgnoreCase)).ToList();
            long bytes = items.SelectMany(i => i.Elements().Where(e => e.Name.LocalName == "Asset")).Sum(a => { long n; return long.TryParse(_Attr(a, "Size"), out n) ? n : 0; });
            content.Add(new XElement("groupstatistics",
                new XAttribute("items", items.Count),
                new XAttribute("storage", (bytes / 1048576.0).ToString(CultureInfo.InvariantCulture)),
                new XAttribute("itemlimit", (string)group.Attribute("itemlimit")),
                new XAttribute("storagelimit", (string)group.Attribute("storagelimit"))));
        }

        private void _PublishInfo(Arguments args, List<XElement> content)
        {
            XElement group = _MemberGroup(_Session(args), args["GroupName"]);
            content.Add(new XElement("grouppublishaccountinfo",
                new XAttribute("accounttype", (string)group.Attribute("accounttype")),
                group.Elements("setting").Select(s => new XElement(s))));
        }

        /// <summary>
        /// The caller's session must be valid; the user's session key arrives hashed as
        /// ServiceConnector.GetHashedSessionKey hashes it, and its user must own the alias.
        /// </summary>
        private void _VerifyUser(Arguments args)
        {
            _Session(args);
            string alias = args["UserAlias"], hashed = args["UserSessionKey"];
            bool found = _Sessions.Values.Any(s =>
                string.Equals(HashSessionKey(s.Key), hashed, StringComparison.OrdinalIgnoreCase) &&
                _Personas(s.User).Contains(alias, StringComparer.OrdinalIgnoreCase));
            if (!found)
                throw new Failure(ErrorSessionInvalid, "User " + alias + " is not logged in with that session");
        }
        #endregion

        #region helpers
        public static string MD5(string text)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public static string HashSessionKey(string key)
        {
            return MD5(MD5(key) + "4s3W");
        }

        private Session _Session(Arguments args)
        {
            Session session;
            string key = args["SessionKey"];
            if (string.IsNullOrEmpty(key) || !_Sessions.TryGetValue(key, out session))
                throw new Failure(ErrorSessionInvalid, "Session is not valid; log in first");
            return session;
        }

        private static void _CheckPublisher(Session session, string publisher)
        {
            if (!_Personas(session.User).Contains(publisher, StringComparer.OrdinalIgnoreCase))
                throw new Failure(ErrorNotPublisher, "Items of " + publisher + " can only be changed by that persona's user");
        }

        private static IEnumerable<string> _Personas(XElement user)
        {
            return user.Elements("persona").Select(p => (string)p.Attribute("alias"));
        }

        private XElement _Persona(string alias)
        {
            return _Profiles.Elements().FirstOrDefault(p => _Equals((string)p.Attribute("Alias"), alias));
        }

        private XElement _MemberGroup(Session session, string groupName)
        {
            XElement group = _Groups.Elements("group").FirstOrDefault(g => _Equals((string)g.Attribute("name"), groupName));
            if (group == null)
                throw new Failure(ErrorNotFound, "No group " + groupName);
            bool member = _Personas(session.User).Select(_Persona).Where(p => p != null)
                .Any(p => p.Elements().Any(e => e.Name.LocalName == "Group" && _Equals((string)e.Attribute("Name"), groupName)));
            if (!member)
                throw new Failure(ErrorNotMember, "Not a member of group " + groupName);
            return group;
        }

        /// <summary>
        /// An item's types are the Type attributes of its assets.
        /// </summary>
        private static IEnumerable<string> _Types(XElement item)
        {
            return item.Elements().Where(e => e.Name.LocalName == "Asset").Select(a => _Attr(a, "Type")).Where(t => !string.IsNullOrEmpty(t));
        }

        /// <summary>
        /// An item belongs to the groups its publishing persona's profile names.
        /// </summary>
        private IEnumerable<string> _PublisherGroups(XElement item)
        {
            XElement persona = _Persona(_Attr(item, "Publisher"));
            if (persona == null)
                return Enumerable.Empty<string>();
            return persona.Elements().Where(e => e.Name.LocalName == "Group").Select(e => (string)e.Attribute("Name"));
        }

        private XElement _Find(string publisher, string name)
        {
            return _Items.FirstOrDefault(i => _Equals(_Attr(i, "Publisher"), publisher) && _Equals(_Attr(i, "Name"), name));
        }

        private static bool _Equals(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string _Attr(XElement e, string name)
        {
            XAttribute a = e.Attributes().FirstOrDefault(x => string.Equals(x.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return a == null ? null : a.Value;
        }

        /// <summary>
        /// Tags are read from any attribute of the item or its assets named ...Tags or Keywords, split on ',', ';' or space.
        /// </summary>
        private static IEnumerable<string> _Tags(XElement item)
        {
            return new[] { item }.Concat(item.Elements()).SelectMany(e => e.Attributes())
                .Where(a => a.Name.LocalName.EndsWith("Tags", StringComparison.OrdinalIgnoreCase) || a.Name.LocalName.Equals("Keywords", StringComparison.OrdinalIgnoreCase))
                .SelectMany(a => a.Value.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static DateTime _Date(XElement item, string name)
        {
            DateTime d;
            string text = _Attr(item, name) ?? _Attr(item, name + "Date");
            return text != null && DateTime.TryParse(text, out d) ? d : DateTime.MinValue;
        }

        private static DateTime _ParseArgDate(string text)
        {
            DateTime d;
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                throw new Failure(ErrorBadRequest, "Bad date " + text);
            return d;
        }

        private static List<XElement> _Sort<T>(IEnumerable<XElement> items, Func<XElement, T> key, bool descending)
        {
            return (descending ? items.OrderByDescending(key) : items.OrderBy(key)).ToList();
        }
        #endregion
    }
}
