/*
 * Wraps an HTTP web service that answers in XML. Most public calls check the logged-in flag, copy
 * the stored session key onto the caller's request object, turn the request into a
 * NameValueCollection, send it to an endpoint under the service URI, and map the returned vpwsout
 * document into a response object. Login has to succeed first, because it stores the session key
 * and sets the flag; Logout clears both. Synchronous service calls go through _SendGetRequest or
 * _SendPostRequest and let a WebException escape after setting Status to Offline. Asynchronous
 * overloads go through _BeginSendGetRequest or _BeginSendPostRequest and then
 * _GetResponseCallback, which hands each per-call handler either an ErrorMessage or a parsed
 * document. Every reply parser starts with _LoadResponseErrorData.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using System.Net;
using System.Collections.Specialized;
using MelleVex.Common.IO;
using MelleVex.Profile.IO;
using MelleVex.Data;

namespace MelleVex.Vallerel.VPWS
{
    public class ServiceConnector
    {
        /// <summary>
        /// Becomes true only after a Login whose reply carries no error. A rejected Login or a
        /// successful Logout sets it back to false, while a transport failure leaves it as it was.
        /// </summary>
        private bool _IsLoggedIn;
        /// <summary>
        /// Copied onto every request object before sending. It is null until the first successful
        /// Login and again after Logout, and a later rejected Login leaves it unchanged.
        /// </summary>
        private string _SessionKey;
        /// <summary>
        /// Base address with trailing slashes removed; endpoint paths such as "/get.vpws?" are
        /// appended to it directly.
        /// </summary>
        private string _ServiceUri;
        private string _ClientName;
        /// <summary>
        /// One reader and one writer are created per connector and reused by every call, including
        /// calls made from asynchronous callbacks.
        /// </summary>
        private global::Vallerel.IO.VallerelReader _VallerelReader;
        private global::Vallerel.IO.VallerelWriter _VallerelWriter;
        private ProfileReader _ProfileReader;
        /// <summary>
        /// Sent to the service at login in the form built by _CreateVersionString.
        /// </summary>
        private Version _MelleVexVersion;
        /// <summary>
        /// Parsed form of _ServiceUri, created on first use by IsValidServiceRequest and cached
        /// after that.
        /// </summary>
        private Uri _ServiceUriObj;

        /// <summary>
        /// Passed as the async state so that _GetResponseCallback can call EndGetResponse on the
        /// same request object and deliver the outcome to the handler that started it.
        /// </summary>
        private class GetRequestData
        {
            public GetRequestHandler Handler { get; set; }
            public HttpWebRequest Request { get; set; }
        }

        /// <summary>
        /// Outcome of one asynchronous request. On success error is null and document holds the
        /// parsed reply; on failure error is set and document is null.
        /// </summary>
        private delegate void GetRequestHandler(ErrorMessage error, XmlDocument document);

        /// <summary>
        /// Set by a successful Login to the domain it used; no other call in this class reads it.
        /// </summary>
        public string Domain { get; set; }
        public bool IsLoggedIn => _IsLoggedIn;
        /// <summary>
        /// Offline after construction. A Login sets it to Unknown without raising StatusChanged,
        /// and it becomes Online once a login reply arrives. Any synchronous request that fails
        /// with WebException sets it back to Offline.
        /// </summary>
        public ServiceStatus Status { get; private set; }

        public event EventHandler<EventArgs> StatusChanged;

        protected virtual void OnStatusChanged(EventArgs e)
        {
            // Copying the delegate to a local before the null check means that a handler removed
            // on another thread between the check and the call cannot cause a null invocation.
            EventHandler<EventArgs> statusChanged = StatusChanged;
            if (statusChanged != null)
            {
                statusChanged(this, e);
            }
        }

        public ServiceConnector(string serviceUri, string clientName, Version mellevexVersion)
        {
            // serviceUri must not be null. TrimEnd removes every trailing slash, so "x//" becomes
            // "x" and the appended "/name.vpws?" paths never produce a double slash.
            if (serviceUri.EndsWith("/"))
            {
                serviceUri = serviceUri.TrimEnd('/');
            }

            _ServiceUri = serviceUri;
            _ClientName = clientName;
            _VallerelReader = new global::Vallerel.IO.VallerelReader();
            _VallerelWriter = new global::Vallerel.IO.VallerelWriter();
            _ProfileReader = new ProfileReader();
            _MelleVexVersion = mellevexVersion;
            Status = ServiceStatus.Offline;

            // No handler can have subscribed while the constructor runs, so this raise only
            // reaches an override of OnStatusChanged in a derived class.
            OnStatusChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns true when the request address names the same host as the service URI; scheme,
        /// port, path and query are not compared. Any exception from parsing either address,
        /// including one caused by a null request, is swallowed and yields false.
        /// </summary>
        public bool IsValidServiceRequest(string request)
        {
            try
            {
                UriBuilder builder = new UriBuilder(request);
                if (_ServiceUriObj == null)
                {
                    _ServiceUriObj = new Uri(_ServiceUri);
                }
                return (builder.Host == _ServiceUriObj.Host);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Applies Util.GetMD5 twice: first to the password, then to that digest with a fixed
        /// suffix appended. The result depends only on the input, so equal passwords always give
        /// equal hashes.
        /// </summary>
        public static string HashPassword(string password)
        {
            return Util.GetMD5(Util.GetMD5(password) + "8278");
        }

        #region GetGroupStat Method

        /// <summary>
        /// Synchronous form. It throws when not logged in and overwrites SessionKey on the caller's
        /// request object. A WebException from the transport escapes after Status has been set to
        /// Offline.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.GetGroupStatsResponse GetGroupStats(MelleVex.Vallerel.VPWS.Request.GetGroupStats request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetGroupStats(request);

            XmlDocument result = _SendGetRequest(_ServiceUri + "/getgroupstatistics.vpws?", arguments);

            return _CreateGetGroupStatsResponse(result, request.GroupName);
        }

        /// <summary>
        /// Asynchronous form. The login check still throws on the caller's thread, but a transport
        /// failure reaches handler as a GetGroupStatsResponse that holds only the ErrorMessage.
        /// </summary>
        public void GetGroupStats(MelleVex.Vallerel.VPWS.Request.GetGroupStats request, ServiceConnectorResult handler)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetGroupStats(request);

            // The closure captures request, so GroupName is read when the reply arrives. Changing
            // the request object in between changes the name placed on the response.
            _BeginSendGetRequest(_ServiceUri + "/getgroupstatistics.vpws?", arguments, delegate (ErrorMessage error, XmlDocument xdoc)
            {
                if (error != null)
                {
                    MelleVex.Vallerel.VPWS.Response.GetGroupStatsResponse errorResponse = new Response.GetGroupStatsResponse();
                    errorResponse.ErrorMessage = error;
                    handler(errorResponse);
                }
                else
                {
                    handler(_CreateGetGroupStatsResponse(xdoc, request.GroupName));
                }
            });
        }

        /// <summary>
        /// Expects a vpwsout root with an errormessage child. The groupstatistics element and its
        /// four attributes are read only when no error was reported, and a missing one throws
        /// instead of producing a default.
        /// </summary>
        private MelleVex.Vallerel.VPWS.Response.GetGroupStatsResponse _CreateGetGroupStatsResponse(XmlDocument result, string groupName)
        {
            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.GetGroupStatsResponse response = new MelleVex.Vallerel.VPWS.Response.GetGroupStatsResponse();
            // GroupName comes from the request, not the reply, so it is filled in even on an error
            // response.
            response.GroupName = groupName;
            _LoadResponseErrorData(errorMsg, response);

            if (!response.HasError)
            {
                XmlElement stat = node["groupstatistics"];
                // Items and ItemLimit are parsed as integers and Storage and StorageLimit as
                // floats, through Convert with the current culture.
                response.Items = Convert.ToInt32(stat.Attributes["items"].Value);
                response.Storage = Convert.ToSingle(stat.Attributes["storage"].Value);
                response.ItemLimit = Convert.ToInt32(stat.Attributes["itemlimit"].Value);
                response.StorageLimit = Convert.ToSingle(stat.Attributes["storagelimit"].Value);
            }

            return response;
        }

        private NameValueCollection _LoadGetGroupStats(MelleVex.Vallerel.VPWS.Request.GetGroupStats request)
        {
            return new NameValueCollection
            {
                {"SessionKey", request.SessionKey},
                {"GroupName", request.GroupName}
            };
        }

        #endregion

        #region GetPublishInfo Method
        /// <summary>
        /// Same login check and session-key stamping as GetGroupStats, against the endpoint that
        /// returns the group's publish account.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.GetPublishInfoResponse GetPublishInfo(MelleVex.Vallerel.VPWS.Request.GetPublishInfo request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetPublishInfo(request);

            XmlDocument result = _SendGetRequest(_ServiceUri + "/getgrouppublishaccountinfo.vpws?", arguments);

            return _CreateGetPublishInfoResponse(result, request.GroupName);
        }

        /// <summary>
        /// Asynchronous form: it throws when not logged in, and transport failures arrive as a
        /// GetPublishInfoResponse that carries only the error.
        /// </summary>
        public void GetPublishInfo(MelleVex.Vallerel.VPWS.Request.GetPublishInfo request, ServiceConnectorResult handler)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetPublishInfo(request);

            _BeginSendGetRequest(_ServiceUri + "/getgrouppublishaccountinfo.vpws?", arguments, delegate (ErrorMessage error, XmlDocument xdoc)
            {
                if (error != null)
                {
                    MelleVex.Vallerel.VPWS.Response.GetPublishInfoResponse errorResponse = new Response.GetPublishInfoResponse();
                    errorResponse.ErrorMessage = error;
                    handler(errorResponse);
                }
                else
                {
                    handler(_CreateGetPublishInfoResponse(xdoc, request.GroupName));
                }
            });
        }

        private MelleVex.Vallerel.VPWS.Response.GetPublishInfoResponse _CreateGetPublishInfoResponse(XmlDocument result, string groupName)
        {
            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.GetPublishInfoResponse response = new MelleVex.Vallerel.VPWS.Response.GetPublishInfoResponse();
            // Unlike the group statistics reply, the group name is not set on an error response,
            // because Group is only created below.
            _LoadResponseErrorData(errorMsg, response);

            if (!response.HasError)
            {
                XmlElement publishInfo = node["grouppublishaccountinfo"];
                response.Group = new Profile.Group();
                response.Group.Name = groupName;
                // Enum.Parse needs the accounttype text to be a PublisherAccountType member name
                // (case-sensitive) or a number; anything else throws ArgumentException.
                response.Group.AccountType = (Profile.PublisherAccountType)Enum.Parse(typeof(Profile.PublisherAccountType), publishInfo.Attributes["accounttype"].Value);
                
                // The AmazonS3 account type uses different key names that fill the same fields:
                // accesskey goes to Username, secretkey to Password, bucket to Path and hostname
                // to Hostname.
                if (response.Group.AccountType == Profile.PublisherAccountType.AmazonS3)
                {
                    // Each child node must carry key and value attributes. Keys not listed are
                    // ignored, and a repeated key overwrites the earlier value.
                    foreach(XmlNode n in publishInfo.ChildNodes)
                    {
                        if (n.Attributes["key"].Value == "accesskey") response.Group.Username = n.Attributes["value"].Value;
                        else if (n.Attributes["key"].Value == "secretkey") response.Group.Password = n.Attributes["value"].Value;
                        else if (n.Attributes["key"].Value == "bucket") response.Group.Path = n.Attributes["value"].Value;
                        else if (n.Attributes["key"].Value == "hostname") response.Group.Hostname = n.Attributes["value"].Value;
                    }
                }
                else
                {
                    // Every other account type uses the keys username, password, path and hostname
                    // for the same four fields.
                    foreach (XmlNode n in publishInfo.ChildNodes)
                    {
                        if (n.Attributes["key"].Value == "username") response.Group.Username = n.Attributes["value"].Value;
                        else if (n.Attributes["key"].Value == "password") response.Group.Password = n.Attributes["value"].Value;
                        else if (n.Attributes["key"].Value == "path") response.Group.Path = n.Attributes["value"].Value;
                        else if (n.Attributes["key"].Value == "hostname") response.Group.Hostname = n.Attributes["value"].Value;
                    }
                }
            }

            return response;
        }

        private NameValueCollection _LoadGetPublishInfo(MelleVex.Vallerel.VPWS.Request.GetPublishInfo request)
        {
            return new NameValueCollection
            {
                {"SessionKey", request.SessionKey},
                {"GroupName", request.GroupName}
            };
        }
        #endregion

        #region GetProfile Method
        /// <summary>
        /// The requested persona is sent under the argument name Alias.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.GetProfileResponse GetProfile(MelleVex.Vallerel.VPWS.Request.GetProfileRequest request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetProfileData(request);

            XmlDocument result = _SendGetRequest(_ServiceUri + "/getprofile.vpws?", arguments);

            return _CreateGetProfileResponse(result);
        }

        /// <summary>
        /// Asynchronous form: it throws when not logged in, and transport failures arrive as a
        /// GetProfileResponse holding only the error.
        /// </summary>
        public void GetProfile(MelleVex.Vallerel.VPWS.Request.GetProfileRequest request, ServiceConnectorResult handler)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetProfileData(request);

            _BeginSendGetRequest(_ServiceUri + "/getprofile.vpws?", arguments, delegate(ErrorMessage error, XmlDocument xdoc)
            {
                if (error != null)
                {
                    MelleVex.Vallerel.VPWS.Response.GetProfileResponse errorResponse = new Response.GetProfileResponse();
                    errorResponse.ErrorMessage = error;
                    handler(errorResponse);
                }
                else
                {
                    handler(_CreateGetProfileResponse(xdoc));
                }
            });
        }

        private MelleVex.Vallerel.VPWS.Response.GetProfileResponse _CreateGetProfileResponse(XmlDocument result)
        {
            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.GetProfileResponse response = new MelleVex.Vallerel.VPWS.Response.GetProfileResponse();
            _LoadResponseErrorData(errorMsg, response);

            if (!response.HasError)
            {
                // The inner XML of getprofileresult is re-encoded as UTF-8 bytes so that
                // ProfileReader can read it as a stream.
                Profile.User profile = this._ProfileReader.Read(new System.IO.MemoryStream(Encoding.UTF8.GetBytes(node["getprofileresult"].InnerXml)));
                // Only the first persona is kept; a profile without personas throws here.
                response.Persona = profile.Personas[0];
            }

            return response;
        }

        private NameValueCollection _LoadGetProfileData(MelleVex.Vallerel.VPWS.Request.GetProfileRequest request)
        {
            return new NameValueCollection
            {
                {"SessionKey", request.SessionKey},
                {"Alias", request.Persona},
            };
        }
        #endregion

        #region Put Method
        /// <summary>
        /// Serializes the item container with the shared writer and posts it as VallerelXML. The
        /// POST uses the default timeout of 2000000 ms (about 33 minutes), and only the error data
        /// of the reply is read.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.PutResponse Put(MelleVex.Vallerel.VPWS.Request.PutRequest request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;

            string vallerelXml = _VallerelWriter.Write(request.ItemContainer);
            NameValueCollection arguments = new NameValueCollection();
            // This POST sends the lowercase key sessionkey, as Update and Logout do, whereas the
            // other GET calls send SessionKey.
            arguments.Add("sessionkey", request.SessionKey);
            arguments.Add("VallerelXML", vallerelXml);

            XmlDocument result = _SendPostRequest(_ServiceUri + "/put.vpws?", arguments);

            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.PutResponse response = new MelleVex.Vallerel.VPWS.Response.PutResponse();
            _LoadResponseErrorData(errorMsg, response);

            return response;
        }
        #endregion

        #region Update Method
        /// <summary>
        /// Works like Put, differing only in the update endpoint and the response type, with the
        /// same default POST timeout.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.UpdateResponse Update(MelleVex.Vallerel.VPWS.Request.UpdateRequest request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;

            string vallerelXml = _VallerelWriter.Write(request.ItemContainer);
            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("sessionkey", request.SessionKey);
            arguments.Add("VallerelXML", vallerelXml);

            XmlDocument result = _SendPostRequest(_ServiceUri + "/update.vpws?", arguments);

            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.UpdateResponse response = new MelleVex.Vallerel.VPWS.Response.UpdateResponse();
            _LoadResponseErrorData(errorMsg, response);

            return response;
        }
        #endregion

        #region Get Method
        /// <summary>
        /// Unlike the other calls, a missing login does not throw here. Instead handler is called
        /// at once, on the caller's thread, with a plain ResponseBase whose error code is 111.
        /// </summary>
        public void GetAsync(MelleVex.Vallerel.VPWS.Request.GetRequest request, ServiceConnectorResult handler)
        {
            if (!_IsLoggedIn)
            {
                handler(new MelleVex.Vallerel.VPWS.Response.ResponseBase()
                {
                    ErrorMessage = new ErrorMessage()
                    {
                        ErrorCode = 111,
                        ErrorDescription = "Not logged in!"
                    }
                });
                return;
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetData(request);

            _BeginSendGetRequest(_ServiceUri + "/get.vpws?", arguments, delegate (ErrorMessage error, XmlDocument xdoc)
            {
                if (error != null)
                {
                    MelleVex.Vallerel.VPWS.Response.GetResponse errorResponse = new MelleVex.Vallerel.VPWS.Response.GetResponse();
                    errorResponse.ErrorMessage = error;
                    handler(errorResponse);
                }
                else
                {
                    handler(_CreateGetResponse(request, xdoc));
                }
            });
        }

        /// <summary>
        /// Synchronous form: it throws when not logged in, and a WebException escapes after Status
        /// is set to Offline.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.GetResponse Get(MelleVex.Vallerel.VPWS.Request.GetRequest request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadGetData(request);

            XmlDocument result = _SendGetRequest(_ServiceUri + "/get.vpws?", arguments);

            return _CreateGetResponse(request, result);
        }

        private MelleVex.Vallerel.VPWS.Response.GetResponse _CreateGetResponse(MelleVex.Vallerel.VPWS.Request.GetRequest request, XmlDocument result)
        {
            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.GetResponse response = new MelleVex.Vallerel.VPWS.Response.GetResponse();
            _LoadResponseErrorData(errorMsg, response);

            if (!response.HasError)
            {
                // The inner XML of getresults goes to the shared reader and only the first item is
                // returned, so an empty result throws here.
                var items = _VallerelReader.Read(new MemoryStream(Encoding.UTF8.GetBytes(node["getresults"].InnerXml)));
                response.Item = items[0];
                // UpdateUri is rebuilt from the get endpoint and request.ToString(), not from the
                // encoded arguments that were actually sent.
                response.Item.UpdateUri = _ServiceUri + "/get.vpws?" + request.ToString();
            }

            return response;
        }

        /// <summary>
        /// Publisher, Name, Domain and Context are always added, even when null or empty; Type is
        /// added only when it has text.
        /// </summary>
        private NameValueCollection _LoadGetData(MelleVex.Vallerel.VPWS.Request.GetRequest request)
        {
            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("SessionKey", request.SessionKey);
            arguments.Add("Publisher", request.Publisher);
            arguments.Add("Name", request.Name);
            arguments.Add("Domain", request.Domain);
            arguments.Add("Context", request.Context);
            if (!String.IsNullOrEmpty(request.Type)) arguments.Add("Type", request.Type);

            return arguments;
        }
        #endregion

        /// <summary>
        /// Version 2.5 (Build is -1) gives "2.5" and version 2.5.3 gives "2.5.3"; the revision part
        /// is never included.
        /// </summary>
        private string _CreateVersionString()
        {
            string version = _MelleVexVersion.Major + "." + _MelleVexVersion.Minor;

            if (_MelleVexVersion.Build != -1)
            {
                version += "." + _MelleVexVersion.Build;
            }

            return version;
        }

        #region List Method
        /// <summary>
        /// Synchronous list: it throws when not logged in, and a WebException escapes after Status
        /// is set to Offline.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.ListResponse List(MelleVex.Vallerel.VPWS.Request.ListRequest request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;
            NameValueCollection arguments = _LoadListData(request);

            XmlDocument result = _SendGetRequest(_ServiceUri + "/list.vpws?", arguments);

            return _CreateListResponse(result);
        }

        private MelleVex.Vallerel.VPWS.Response.ListResponse _CreateListResponse(XmlDocument result)
        {
            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.ListResponse response = new MelleVex.Vallerel.VPWS.Response.ListResponse();
            _LoadResponseErrorData(errorMsg, response);
            // On error Items is left unset, and the listresults element is not read at all.
            if (response.HasError) return response;

            XmlElement list = node["listresults"];

            // The list items arrive as sibling children of listresults. They are copied under a
            // single Vallerel root in the reader's namespace so that the reader gets one document
            // with one root.
            XmlDocument full = new XmlDocument();
            XmlNode root = full.CreateNode(XmlNodeType.Element, "Vallerel", "http://schemas.mellevex.com/2007/Vallerel/");
            full.AppendChild(root);

            foreach (XmlNode n in list.ChildNodes)
            {
                // ImportNode makes a deep copy owned by the new document; appending the original
                // node directly would throw, because it belongs to the reply document.
                XmlNode newItem = full.ImportNode(n, true);
                full.DocumentElement.AppendChild(newItem);
            }

            // An empty listresults still produces a document, holding only the root element.
            response.Items = _VallerelReader.Read(new MemoryStream(Encoding.UTF8.GetBytes(full.OuterXml)));

            return response;
        }

        /// <summary>
        /// Asynchronous list: it throws when not logged in, then reports transport failures through
        /// a ListResponse that carries only the error.
        /// </summary>
        public void ListAsync(MelleVex.Vallerel.VPWS.Request.ListRequest request, ServiceConnectorResult handler)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;

            NameValueCollection arguments = _LoadListData(request);

            _BeginSendGetRequest(_ServiceUri + "/list.vpws?", arguments, delegate (ErrorMessage error, XmlDocument xdoc)
            {
                if (error != null)
                {
                    MelleVex.Vallerel.VPWS.Response.ListResponse errorResponse = new Vallerel.VPWS.Response.ListResponse();
                    errorResponse.ErrorMessage = error;
                    handler(errorResponse);
                }
                else
                {
                    handler(_CreateListResponse(xdoc));
                }
            });
        }

        /// <summary>
        /// Optional filters are added only when they differ from their defaults, so empty strings,
        /// DateTime.MinValue dates, SortField.Name and ascending order are left out of the query.
        /// Limit is always sent, and request.Types must not be null.
        /// </summary>
        private NameValueCollection _LoadListData(MelleVex.Vallerel.VPWS.Request.ListRequest request)
        {
            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("SessionKey", request.SessionKey);
            if (!String.IsNullOrEmpty(request.PublishedBy)) arguments.Add("PublishedBy", request.PublishedBy);
            if (!String.IsNullOrEmpty(request.PublisherGroup)) arguments.Add("PublisherGroup", request.PublisherGroup);
            if (!String.IsNullOrEmpty(request.TaggedAs)) arguments.Add("TaggedAs", request.TaggedAs);
            if (!String.IsNullOrEmpty(request.NameLike)) arguments.Add("NameLike", request.NameLike);
            // Dates use the sortable "s" pattern, year-month-day T hour:minute:second, with no
            // time-zone part.
            if (request.StartDate != DateTime.MinValue) arguments.Add("StartDate", request.StartDate.ToString("s"));
            if (request.EndDate != DateTime.MinValue) arguments.Add("EndDate", request.EndDate.ToString("s"));
            if (request.SortField != MelleVex.Vallerel.VPWS.Request.SortField.Name) arguments.Add("SortField", request.SortField.ToString());
            if (request.SortOrder == MelleVex.Vallerel.VPWS.Request.SortOrder.Descending) arguments.Add("SortOrder", "DESC");
            arguments.Add("Limit", request.Limit.ToString());
            if (!String.IsNullOrEmpty(request.Context)) arguments.Add("Context", request.Context);
            // More than one type is sent as a single pipe-separated Type argument.
            if (request.Types.Count > 0) arguments.Add("Type", _GetTypes(request.Types));

            return arguments;
        }

        /// <summary>
        /// Joins the names with a pipe: ["a","b","c"] gives "a|b|c", and a single entry comes back
        /// alone with no separator.
        /// </summary>
        private string _GetTypes(System.Collections.Generic.List<string> list)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                builder.Append(list[i]);
                if (i < list.Count - 1)
                {
                    builder.Append("|");
                }
            }

            return builder.ToString();
        }
        #endregion

        #region Delete Method
        /// <summary>
        /// Sends only the publisher and item name; the login check and status handling match the
        /// other synchronous calls.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.DeleteResponse Delete(MelleVex.Vallerel.VPWS.Request.DeleteRequest request)
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            request.SessionKey = _SessionKey;

            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("SessionKey", request.SessionKey);
            arguments.Add("Publisher", request.Publisher);
            arguments.Add("Name", request.Name);
           
            XmlDocument result = _SendGetRequest(_ServiceUri + "/delete.vpws?", arguments);

            return _CreateDeleteResponse(request, result);
        }

        /// <summary>
        /// The request parameter is not used; only the error data of the reply is read.
        /// </summary>
        private MelleVex.Vallerel.VPWS.Response.DeleteResponse _CreateDeleteResponse(MelleVex.Vallerel.VPWS.Request.DeleteRequest request, XmlDocument result)
        {
            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];

            MelleVex.Vallerel.VPWS.Response.DeleteResponse response = new MelleVex.Vallerel.VPWS.Response.DeleteResponse();
            _LoadResponseErrorData(errorMsg, response);

            return response;
        }
        #endregion

        #region Login Method
        /// <summary>
        /// Status becomes Unknown without raising StatusChanged, then Online, with the event, as
        /// soon as any reply arrives. So Online means the service answered, even when the
        /// credentials were rejected. This POST waits up to 20 * 1000 = 20000 ms.
        /// </summary>
        public MelleVex.Vallerel.VPWS.Response.LoginResponse Login(MelleVex.Vallerel.VPWS.Request.LoginRequest request)
        {
            Status = ServiceStatus.Unknown;

            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("username", request.Username);
            arguments.Add("password", request.Password);
            arguments.Add("domain", request.Domain);
            arguments.Add("client", _ClientName);
            arguments.Add("version", _CreateVersionString());

            XmlDocument result = _SendPostRequest(_ServiceUri + "/login.vpws?", arguments, 20 * 1000);

            Status = ServiceStatus.Online;
            OnStatusChanged(EventArgs.Empty);

            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];
            XmlElement loginMsg = node["vpwslogin"];
            XmlElement personaList = node["personalist"];

            MelleVex.Vallerel.VPWS.Response.LoginResponse response = new MelleVex.Vallerel.VPWS.Response.LoginResponse();
            _LoadResponseErrorData(errorMsg, response);
            // A rejected login clears the flag but leaves _SessionKey and Domain from any earlier
            // session in place.
            if (response.HasError)
            {
                _IsLoggedIn = false;
            }
            else
            {
                // The persona list is optional; the text of each child becomes one alias.
                if (personaList != null && personaList.HasChildNodes)
                {
                    foreach (XmlNode n in personaList.ChildNodes)
                    {
                        response.Alias.Add(n.InnerText);
                    }
                }

                // On success the sessionkey element inside vpwslogin is required; without it this
                // line throws before the flag is set.
                _SessionKey = loginMsg["sessionkey"].InnerText;
                this.Domain = request.Domain;
                _IsLoggedIn = true;
            }

            return response;
        }

        /// <summary>
        /// Asynchronous login. On a transport error handler gets a LoginResponse holding only the
        /// error, and Status stays Unknown because the asynchronous path never sets Offline.
        /// </summary>
        public void Login(MelleVex.Vallerel.VPWS.Request.LoginRequest request, ServiceConnectorResult handler)
        {
            Status = ServiceStatus.Unknown;

            NameValueCollection arguments = new NameValueCollection();
            arguments.Add("username", request.Username);
            arguments.Add("password", request.Password);
            arguments.Add("domain", request.Domain);
            arguments.Add("client", _ClientName);
            arguments.Add("version", _CreateVersionString());

            // This callback normally runs on a thread-pool thread, so handler, StatusChanged and
            // the writes to the session fields happen there. When writing the request body fails,
            // it runs at once on the caller's thread instead.
            _BeginSendPostRequest(_ServiceUri + "/login.vpws?", arguments, delegate(ErrorMessage error, XmlDocument result)
            {
                MelleVex.Vallerel.VPWS.Response.LoginResponse response = new MelleVex.Vallerel.VPWS.Response.LoginResponse();
                if (error != null)
                {
                    response.ErrorMessage = error;
                    handler(response);
                }
                else
                {
                    Status = ServiceStatus.Online;
                    OnStatusChanged(EventArgs.Empty);

                    XmlElement node = result["vpwsout"];
                    XmlElement errorMsg = node["errormessage"];
                    XmlElement loginMsg = node["vpwslogin"];
                    XmlElement personaList = node["personalist"];

                    _LoadResponseErrorData(errorMsg, response);

                    if (response.HasError)
                    {
                        _IsLoggedIn = false;
                    }
                    else
                    {
                        if (personaList != null && personaList.HasChildNodes)
                        {
                            foreach (XmlNode n in personaList.ChildNodes)
                            {
                                response.Alias.Add(n.InnerText);
                            }
                        }

                        _SessionKey = loginMsg["sessionkey"].InnerText;
                        this.Domain = request.Domain;
                        _IsLoggedIn = true;
                    }

                    handler(response);
                }
            });
        }
        #endregion

        #region Logout Method
        /// <summary>
        /// Throws when not logged in. It also throws with the service's error description when the
        /// reply has a nonzero error code, and in that case the session key and flag stay as they
        /// were.
        /// </summary>
        public void Logout()
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Attept to logout when not logged in");
            }

            NameValueCollection args = new NameValueCollection();
            args.Add("sessionkey", _SessionKey);

            XmlDocument result = _SendGetRequest(_ServiceUri + "/logout.vpws?", args);

            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];
            
            MelleVex.Vallerel.VPWS.Response.ResponseBase response = new MelleVex.Vallerel.VPWS.Response.ResponseBase();
            _LoadResponseErrorData(errorMsg, response);

            // The error code is tested directly here, instead of HasError as the other calls do.
            if (response.ErrorMessage.ErrorCode != 0)
            {
                throw new Exception(response.ErrorMessage.ErrorDescription);
            }

            // The flag and key are cleared only after the service accepted the logout.
            _IsLoggedIn = false;
            _SessionKey = null;
        }
        #endregion

        #region Verify User Method
        /// <summary>
        /// Sends this connector's own session key together with another user's alias and hashed
        /// session key, and returns true when the reply has no error. There is no login check, so
        /// before Login the stored key sent is null.
        /// </summary>
        public bool VerifyUser(string alias, string hashedUserSessionKey)
        {
            NameValueCollection args = new NameValueCollection();
            args.Add("SessionKey", _SessionKey);
            args.Add("UserAlias", alias);
            args.Add("UserSessionKey", hashedUserSessionKey);
            XmlDocument result = _SendGetRequest(_ServiceUri + "/verifyuser.vpws?", args);

            XmlElement node = result["vpwsout"];
            XmlElement errorMsg = node["errormessage"];
            MelleVex.Vallerel.VPWS.Response.ResponseBase response = new MelleVex.Vallerel.VPWS.Response.ResponseBase();
            _LoadResponseErrorData(errorMsg, response);

            return !response.HasError;
        }
        #endregion

        #region Common Private Methods
        /// <summary>
        /// Every reply must contain errormessage with errordesc, errorcode and timestamp children.
        /// A missing element throws NullReferenceException, a non-numeric code throws
        /// FormatException, and the timestamp goes through TypeConvert.Parse into a DateTime.
        /// </summary>
        private static void _LoadResponseErrorData(XmlElement errorMsg, MelleVex.Vallerel.VPWS.Response.ResponseBase response)
        {
            response.ErrorMessage.ErrorDescription = errorMsg["errordesc"].InnerText;
            response.ErrorMessage.ErrorCode = Convert.ToInt32(errorMsg["errorcode"].InnerText);
            response.ErrorMessage.Timestamp = (DateTime)TypeConvert.Parse(errorMsg["timestamp"].InnerText, typeof(DateTime));
        }

        /// <summary>
        /// Builds the full query address with _CreateRequestString and starts the request. handler
        /// is never called from here; every outcome is delivered from _GetResponseCallback.
        /// </summary>
        private void _BeginSendGetRequest(string uri, NameValueCollection parameters, GetRequestHandler handler)
        {
            string requestStr = _CreateRequestString(uri, parameters);
            HttpWebRequest request = Web.CreateRequest(requestStr);
            request.Method = "GET";
            request.KeepAlive = true;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.BeginGetResponse(new AsyncCallback(_GetResponseCallback), new GetRequestData() { Handler = handler, Request = request });
        }

        /// <summary>
        /// Sends the parameters in the body, so a password stays out of the address and the logs.
        /// </summary>
        private void _BeginSendPostRequest(string uri, NameValueCollection parameters, GetRequestHandler handler)
        {
            // An empty uri makes _CreateRequestString return only the encoded key=value pairs,
            // which become the body.
            byte[] body = Encoding.UTF8.GetBytes(_CreateRequestString(string.Empty, parameters));
            HttpWebRequest request = Web.CreateRequest(uri);
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "POST";
            request.KeepAlive = true;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.ContentLength = body.Length;
            try
            {
                // The body is written synchronously before the asynchronous response starts. A
                // WebException while connecting or writing is reported to handler at once with
                // error code 100, and no response is awaited.
                using (Stream requestStream = request.GetRequestStream())
                    requestStream.Write(body, 0, body.Length);
            }
            catch (WebException)
            {
                handler(new ErrorMessage() { ErrorCode = 100, ErrorDescription = "Connection failure" }, null);
                return;
            }
            request.BeginGetResponse(new AsyncCallback(_GetResponseCallback), new GetRequestData() { Handler = handler, Request = request });
        }

        /// <summary>
        /// Runs when the asynchronous response is ready: reads the whole body as text, closes the
        /// response, parses the XML and passes it to the handler. A WebException, including an HTTP
        /// error status, or an XmlException from an unparsable body becomes error 100 "Connection
        /// failure". Other exceptions, including ones thrown by the handler, are not caught here,
        /// and Status is never changed.
        /// </summary>
        void _GetResponseCallback(IAsyncResult result)
        {
            GetRequestData requestData = result.AsyncState as GetRequestData;

            try
            {
                WebResponse response = requestData.Request.EndGetResponse(result);
                string xmlStr = new StreamReader(response.GetResponseStream()).ReadToEnd();
                response.Close();
                requestData.Request = null;
                response = null;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlStr);
                requestData.Handler(null, doc);
            }
            catch (Exception e) when (e is WebException || e is XmlException)
            {
                requestData.Handler(new ErrorMessage()
                {
                    ErrorCode = 100,
                    ErrorDescription = "Connection failure"
                }, null);
            }
        }

        /// <summary>
        /// Blocking GET with a 20 * 1000 = 20000 ms timeout. A WebException sets Status to Offline,
        /// raises StatusChanged and is rethrown. An XmlException from an unparsable reply
        /// propagates without touching Status.
        /// </summary>
        private XmlDocument _SendGetRequest(string uri, NameValueCollection parameters)
        {
            try
            {
                string requestStr = _CreateRequestString(uri, parameters);

                HttpWebRequest getWebRequest = Web.CreateRequest(requestStr);
                getWebRequest.Timeout = 20 * 1000;
                getWebRequest.Method = "GET";
                getWebRequest.KeepAlive = true;
                getWebRequest.Credentials = CredentialCache.DefaultCredentials;

                WebResponse getWebResponse = getWebRequest.GetResponse();
                string xmlStr = new StreamReader(getWebResponse.GetResponseStream()).ReadToEnd();
                getWebResponse.Close();
                getWebRequest = null;
                getWebResponse = null;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlStr);

                return doc;
            }
            catch (WebException ex)
            {
                Status = ServiceStatus.Offline;
                OnStatusChanged(EventArgs.Empty);
                throw ex;
            }
        }

        /// <summary>
        /// Blocking form POST with the same Offline-and-rethrow handling as _SendGetRequest. The
        /// default timeout of 2000000 ms applies to Put and Update, while Login passes 20000.
        /// </summary>
        private XmlDocument _SendPostRequest(string uri, NameValueCollection nvc, int timeout = 2000000)
        {
            try
            {
                HttpWebRequest writeWebRequest = Web.CreateRequest(uri);
                writeWebRequest.ContentType = "application/x-www-form-urlencoded";
                writeWebRequest.Method = "POST";
                writeWebRequest.KeepAlive = true;
                writeWebRequest.Credentials = CredentialCache.DefaultCredentials;
                writeWebRequest.Timeout = timeout;

                int i = 0;
                StringBuilder sb = new StringBuilder();

                // Builds the same key=value&... body that _CreateRequestString(string.Empty, ...)
                // would. i counts the keys so that no ampersand follows the last one.
                foreach (string key in nvc.Keys)
                {
                    i++;
                    sb.Append(key + "=" + HttpUtility.UrlEncode(nvc[key]));
                    if (nvc.Count != i)
                    {
                        sb.Append("&");
                    }
                }

                //write parameters
                byte[] postData =
                Encoding.UTF8.GetBytes(
                sb.ToString());
                writeWebRequest.ContentLength = postData.Length;
                Stream writeStream = writeWebRequest.GetRequestStream();
                writeStream.Write(postData, 0, postData.Length);
                writeStream.Close();

                WebResponse writeWebResponse = writeWebRequest.GetResponse();
                string xmlStr = new StreamReader(writeWebResponse.GetResponseStream()).ReadToEnd();
                writeWebResponse.Close();
                writeWebRequest = null;
                writeWebResponse = null;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlStr);

                return doc;
            }
            catch (WebException ex)
            {
                Status = ServiceStatus.Offline;
                OnStatusChanged(EventArgs.Empty);
                throw ex;
            }
        }

        /// <summary>
        /// Appends URL-encoded values to uri. For example, a uri ending in "list.vpws?" with
        /// SessionKey=abc and Limit=10 gives "...list.vpws?SessionKey=abc&amp;Limit=10". Keys are
        /// not encoded, an empty collection returns uri unchanged, and a key added twice appears
        /// once with its values joined by commas.
        /// </summary>
        private static string _CreateRequestString(string uri, NameValueCollection parameters)
        {
            int i = 0;
            StringBuilder requestBuilder = new StringBuilder(uri);

            foreach (string key in parameters.Keys)
            {
                i++;
                requestBuilder.Append(key + "=" + HttpUtility.UrlEncode(parameters[key]));
                if (parameters.Count != i)
                {
                    requestBuilder.Append("&");
                }
            }

            return requestBuilder.ToString();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Requires login and returns _HashSessionKey of the current key, so the result changes
        /// with every new session.
        /// </summary>
        public string GetHashedSessionKey()
        {
            if (!_IsLoggedIn)
            {
                throw new Exception("Not logged in!");
            }

            return this._HashSessionKey(_SessionKey);
        }
        #endregion

        /// <summary>
        /// Uses the same double Util.GetMD5 scheme as HashPassword but with a different fixed
        /// suffix, so a password and a session key with the same text hash to different values.
        /// </summary>
        private string _HashSessionKey(string key)
        {
            return Util.GetMD5(Util.GetMD5(key) + "4s3W");
        }
    }
}
