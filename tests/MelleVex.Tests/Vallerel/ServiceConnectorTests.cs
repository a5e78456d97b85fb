/*
 * Checks the connector against the catalogue service provided by the test base: login and logout,
 * session rules, item put, get, update and delete, list filters and sorting, profiles, group
 * statistics, publish info, user verification and async calls. Most tests get a connector from
 * LoggedIn or Connect, store items with Put using Container and NewItem, then read them back and
 * compare fields or error codes. Async forms pass a handler into Wait, which returns the typed
 * response. Some tests swap Service.Log for a StringWriter to check the request line the service
 * logged.
 */
using System;
using System.Linq;
using MelleVex.Profile;
using MelleVex.Vallerel.VPWS;
using MelleVex.Vallerel.VPWS.Request;
using MelleVex.Vallerel.VPWS.Response;
using Vallerel;
using VpwsServer;
using Xunit;

namespace MelleVex.Tests.Vallerel
{
    public class ServiceConnectorTests : CatalogueTestBase
    {
        [Fact]
        public void LoginWithHashedPasswordListsPersonasAndLogoutEndsTheSession()
        {
            // The log is replaced before login so that the assertion below sees only this test's
            // requests.
            Service.Log = new System.IO.StringWriter();
            ServiceConnector connector = Connect();
            LoginResponse login = connector.Login(new LoginRequest("demo", ServiceConnector.HashPassword("secret"), "mellevex"));

            // the password goes in the body, not the address
            Assert.Contains("POST /login.vpws 200", Service.Log.ToString());

            Assert.False(login.HasError);
            Assert.True(connector.IsLoggedIn);
            // Alias lists the account's personas in the order the reply gives them.
            Assert.Equal(new[] { "DemoPersona", "DemoBuilder" }, login.Alias);

            connector.Logout();

            Assert.False(connector.IsLoggedIn);
            // After logout no session key is held, so asking for the hashed key throws.
            Assert.Throws<Exception>(() => connector.GetHashedSessionKey());
        }

        [Fact]
        public void FailedLoginIsAnErrorReplyAndLeavesTheConnectorLoggedOut()
        {
            ServiceConnector connector = Connect();
            // A wrong password produces an error reply carrying the login-failed code rather than
            // an exception, and IsLoggedIn stays false.
            LoginResponse login = connector.Login(new LoginRequest("demo", ServiceConnector.HashPassword("wrong"), "mellevex"));

            Assert.True(login.HasError);
            Assert.Equal(Catalogue.ErrorLoginFailed, login.ErrorMessage.ErrorCode);
            Assert.False(connector.IsLoggedIn);
        }

        [Fact]
        public void CallsNeedASession()
        {
            ServiceConnector connector = Connect();

            // Without a session the synchronous call throws, while the async form delivers an
            // error reply through its handler instead.
            Assert.Throws<Exception>(() => connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Tree" }));
            ResponseBase async = Wait<ResponseBase>(h => connector.GetAsync(new GetRequest(), h));
            Assert.Equal(111, async.ErrorMessage.ErrorCode);
        }

        [Fact]
        public void PutThenGetByFieldsReturnsTheItemWithItsUpdateUri()
        {
            ServiceConnector connector = LoggedIn();
            Assert.False(connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Tree", "Model")) }).HasError);

            GetResponse get = connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Tree" });

            Assert.False(get.HasError);
            Assert.Equal("Tree", get.Item.Name);
            Assert.Equal("Models/Tree.obj", get.Item.Assets[0].Source);
            // UpdateUri points back at the service's get endpoint, with the item given in the
            // query string.
            Assert.StartsWith(Service.BaseUri + "/get.vpws?", get.Item.UpdateUri);
        }

        [Fact]
        public void GetByUrlDecodesTheValuesOnce()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("My Tree", "Model")) });

            // The name in the address is percent-encoded, with %20 standing for the space.
            GetRequest request = new GetRequest(Service.BaseUri + "/get.vpws?publisher=DemoPersona&name=My%20Tree");
            GetResponse get = connector.Get(request);

            // The request built from the URL holds the decoded name, and the service finds the
            // item under that same name.
            Assert.Equal("My Tree", request.Name);
            Assert.False(get.HasError);
            Assert.Equal("My Tree", get.Item.Name);
        }

        [Fact]
        public void PutOfAnExistingItemAndGetOfAMissingOneAreErrorReplies()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Tree", "Model")) });

            // A second Put with the same publisher and name is refused with ErrorExists instead of
            // overwriting the stored item.
            PutResponse again = connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Tree", "Model")) });
            GetResponse missing = connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Bush" });

            Assert.Equal(Catalogue.ErrorExists, again.ErrorMessage.ErrorCode);
            Assert.Equal(Catalogue.ErrorNotFound, missing.ErrorMessage.ErrorCode);
            Assert.Null(missing.Item);
        }

        [Fact]
        public void UpdateReplacesTheStoredItem()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Tree", "Model")) });

            // Same name with a different asset type; the stored item is replaced, so the catalogue
            // still holds one item.
            UpdateResponse update = connector.Update(new UpdateRequest() { ItemContainer = Container(NewItem("Tree", "Sound")) });

            Assert.False(update.HasError);
            Assert.Equal("Sound", connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Tree" }).Item.Assets[0].Type);
            Assert.Equal(1, Service.Catalogue.ItemCount);
        }

        [Fact]
        public void DeleteRemovesTheItem()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Tree", "Model")) });

            DeleteResponse delete = connector.Delete(new DeleteRequest() { Publisher = "DemoPersona", Name = "Tree" });

            Assert.False(delete.HasError);
            Assert.True(connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Tree" }).HasError);
        }

        [Fact]
        public void ListFiltersByTypesAndSortsDescending()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Apple", "Model"), NewItem("Bell", "Sound"), NewItem("Cloth", "Texture")) });

            // Texture is not among the requested types, so Cloth is dropped; descending by name
            // puts Bell before Apple.
            ListRequest request = new ListRequest() { SortField = SortField.Name, SortOrder = SortOrder.Descending };
            request.Types.Add("Model");
            request.Types.Add("Sound");
            ListResponse list = connector.List(request);

            Assert.False(list.HasError);
            Assert.Equal(new[] { "Bell", "Apple" }, list.Items.Select(i => i.Name));
        }

        [Fact]
        public void ListFiltersByGroupAndNameAndKeepsTheLimit()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Oak Tree", "Model"), NewItem("Pine Tree", "Model"), NewItem("Elm Tree", "Model", "DemoBuilder"), NewItem("Rock", "Model")) });

            // Only Oak Tree is expected. Rock lacks "tree" even though the match ignores case, Elm
            // Tree published by DemoBuilder is not returned, and Limit = 1 keeps a single item of
            // the rest.
            ListResponse list = connector.List(new ListRequest() { PublisherGroup = "Builders", NameLike = "tree", SortField = SortField.Name, Limit = 1 });

            Assert.Equal(new[] { "Oak Tree" }, list.Items.Select(i => i.Name));
        }

        [Fact]
        public void ListFiltersByCreatedDateRange()
        {
            ServiceConnector connector = LoggedIn();
            Item[] items = { NewItem("Old", "Model"), NewItem("Mid", "Model"), NewItem("New", "Model") };
            // Created dates become 2020-01-01, 2021-01-01 and 2022-01-01; the range from
            // 2020-06-01 to 2021-06-01 contains only the second one, Mid.
            for (int i = 0; i < items.Length; i++)
                items[i].Created = new DateTime(2020 + i, 1, 1);
            connector.Put(new PutRequest() { ItemContainer = Container(items) });

            ListResponse list = connector.List(new ListRequest() { StartDate = new DateTime(2020, 6, 1), EndDate = new DateTime(2021, 6, 1) });

            Assert.Equal(new[] { "Mid" }, list.Items.Select(i => i.Name));
        }

        [Fact]
        public void NonAsciiNamesReadBackFromGetAndList()
        {
            ServiceConnector connector = LoggedIn();
            // The accented letter and Ø must come back unchanged from both the single-item read
            // and the list.
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Café Ø", "Model")) });

            GetResponse get = connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Café Ø" });
            ListResponse list = connector.List(new ListRequest());

            Assert.Equal("Café Ø", get.Item.Name);
            Assert.Equal(new[] { "Café Ø" }, list.Items.Select(i => i.Name));
        }

        [Fact]
        public void ListOnAnErrorReplyReturnsTheError()
        {
            ServiceConnector connector = LoggedIn();
            // Replacing the service with a new one on the same port drops the session the
            // connector holds, so the next call gets ErrorSessionInvalid and no items.
            int port = Service.Port;
            Service.Stop();
            Service = new CatalogueService();
            Service.Start(port);

            ListResponse list = connector.List(new ListRequest());

            Assert.Equal(Catalogue.ErrorSessionInvalid, list.ErrorMessage.ErrorCode);
            Assert.Null(list.Items);
        }

        [Fact]
        public void GetProfileReadsThePersona()
        {
            ServiceConnector connector = LoggedIn();

            GetProfileResponse profile = connector.GetProfile(new GetProfileRequest() { Persona = "DemoPersona" });

            Assert.False(profile.HasError);
            Assert.Equal("demo@example.org", profile.Persona.Email);
            Assert.Equal("Builders", profile.Persona.Groups.Single().Name);
        }

        [Fact]
        public void GroupStatisticsCountTheGroupsItems()
        {
            ServiceConnector connector = LoggedIn();
            connector.Put(new PutRequest() { ItemContainer = Container(NewItem("Tree", "Model"), NewItem("Rock", "Model")) });

            // Items counts the two items just stored; the storage figure and both limits are the
            // service's values for the Builders group.
            GetGroupStatsResponse stats = connector.GetGroupStats(new GetGroupStats() { GroupName = "Builders" });

            Assert.False(stats.HasError);
            Assert.Equal("Builders", stats.GroupName);
            Assert.Equal(2, stats.Items);
            Assert.Equal(2f, stats.Storage);
            Assert.Equal(100, stats.ItemLimit);
            Assert.Equal(500f, stats.StorageLimit);
        }

        [Fact]
        public void GroupOfAnotherUserIsRefused()
        {
            // A second account asking for the Builders group is refused with ErrorNotMember.
            ServiceConnector connector = LoggedIn("builder", "builder2");

            GetGroupStatsResponse stats = connector.GetGroupStats(new GetGroupStats() { GroupName = "Builders" });

            Assert.Equal(Catalogue.ErrorNotMember, stats.ErrorMessage.ErrorCode);
        }

        [Fact]
        public void PublishInfoOfAnAmazonGroupReadsTheBucketKeys()
        {
            ServiceConnector connector = LoggedIn();

            // The Cloud group's account type is AmazonS3, and its Username and Path carry the key
            // id and bucket name.
            GetPublishInfoResponse info = connector.GetPublishInfo(new GetPublishInfo() { GroupName = "Cloud" });

            Assert.False(info.HasError);
            Assert.Equal(PublisherAccountType.AmazonS3, info.Group.AccountType);
            Assert.Equal("AKEXAMPLE", info.Group.Username);
            Assert.Equal("cloud-bucket", info.Group.Path);
        }

        [Fact]
        public void VerifyUserAcceptsOnlyTheUsersHashedSessionKey()
        {
            ServiceConnector verifier = LoggedIn();
            ServiceConnector other = LoggedIn("builder", "builder2");

            // The other user's hashed key verifies for "Builder", but the verifier's own key does
            // not, so a key matches only the user it belongs to.
            Assert.True(verifier.VerifyUser("Builder", other.GetHashedSessionKey()));
            Assert.False(verifier.VerifyUser("Builder", verifier.GetHashedSessionKey()));
        }

        [Fact]
        public void AsyncReplyThatIsNotXmlIsAConnectionFailure()
        {
            // The address serves a plain file, not <vpwsout> XML.
            ServiceConnector connector = new ServiceConnector(Service.FilesUri + "models/tree.obj?", "ImmlPad", new Version(1, 2, 3));

            // The reply is a plain file rather than vpwsout XML, so the handler gets error code
            // 100 and the connector stays logged out.
            LoginResponse login = Wait<LoginResponse>(h => connector.Login(new LoginRequest("demo", ServiceConnector.HashPassword("secret"), "mellevex"), h));

            Assert.Equal(100, login.ErrorMessage.ErrorCode);
            Assert.False(connector.IsLoggedIn);
        }

        [Fact]
        public void AsyncLoginAndGetProfileAnswerThroughTheHandler()
        {
            ServiceConnector connector = Connect();

            // The log is swapped after Connect, so the assertion checks only the async login's
            // request line.
            Service.Log = new System.IO.StringWriter();
            LoginResponse login = Wait<LoginResponse>(h => connector.Login(new LoginRequest("demo", ServiceConnector.HashPassword("secret"), "mellevex"), h));
            Assert.Contains("POST /login.vpws 200", Service.Log.ToString());
            // The async GetProfile relies on the session that the async login stored in the
            // connector.
            GetProfileResponse profile = Wait<GetProfileResponse>(h => connector.GetProfile(new GetProfileRequest() { Persona = "DemoBuilder" }, h));

            Assert.False(login.HasError);
            Assert.True(connector.IsLoggedIn);
            Assert.Equal("DemoBuilder", profile.Persona.Alias);
        }
    }
}
