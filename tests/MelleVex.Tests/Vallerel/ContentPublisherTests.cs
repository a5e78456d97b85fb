/*
 * Tests ContentPublisher against a live catalogue service, using an in-memory upload provider that
 * either stores what it is handed or fails every upload. Publish blocks on the completion
 * callback, so each test checks the outcome, what the provider holds and what the catalogue
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MelleVex.Data;
using MelleVex.Vallerel;
using MelleVex.Vallerel.VPWS;
using MelleVex.Vallerel.VPWS.Request;
using Vallerel;
using Xunit;

namespace MelleVex.Tests.Vallerel
{
    public class ContentPublisherTests : CatalogueTestBase
    {
        /// <summary>
        /// The caller's upload backend: keeps what it is handed, or fails every upload.
        /// </summary>
        private class MemoryProvider : IContentProvider
        {
            public bool Fail;
            public Dictionary<string, byte[]> Stored = new Dictionary<string, byte[]>();

            public bool FileExists(string uri) { return Stored.ContainsKey(uri); }
            public bool Delete(string uri) { return Stored.Remove(uri); }
            /// <summary>
            /// This overload throws, so a publish that works must go through the PutData overload
            /// below.
            /// </summary>
            public void PutAsync(string localFile, string destination, PublishStatusHandler statusHandler, PublishResultHandler completedHandler) { throw new NotSupportedException(); }
            public void Dispose() { }

            /// <summary>
            /// The callbacks run synchronously. On success the bytes are stored under the
            /// destination URI, progress is reported once at 100, and success follows; on failure
            /// only the result callback runs.
            /// </summary>
            public void PutAsync(PutData putData, PublishStatusHandler status, PublishResultHandler result)
            {
                if (Fail)
                {
                    result(false, null);
                    return;
                }
                Stored[putData.Uri] = putData.Bytes;
                status(100, 0, putData.CustomData);
                result(true, null);
            }
        }

        private static Tuple<bool, ErrorMessage> Publish(ContentPublisher publisher, Item item)
        {
            Tuple<bool, ErrorMessage> outcome = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // Publishes three bytes to a fixed destination URI; the status callback does
                // nothing, and the completion callback records the outcome and releases the wait.
                publisher.PublishAsync(new PublishData(item, false, new PutData(new byte[] { 1, 2, 3 }, "ftp://127.0.0.1/tree.obj", null),
                    delegate { }, delegate (bool success, ErrorMessage error) { outcome = Tuple.Create(success, error); done.Set(); }));
                Assert.True(done.WaitOne(20000));
            }
            return outcome;
        }

        [Fact]
        public void PublishUploadsThroughTheProviderAndRegistersTheItem()
        {
            ServiceConnector connector = LoggedIn();
            MemoryProvider provider = new MemoryProvider();
            Item item = NewItem("Tree", "Model");
            // The asset source is upper-case here; the catalogue is expected to return it as
            // "models/tree.obj".
            item.Assets[0].Source = "Models/TREE.obj";

            Tuple<bool, ErrorMessage> outcome = Publish(new ContentPublisher(connector, provider), item);

            Assert.True(outcome.Item1);
            Assert.True(provider.FileExists("ftp://127.0.0.1/tree.obj"));
            Assert.Equal("models/tree.obj", connector.Get(new GetRequest() { Publisher = "DemoPersona", Name = "Tree" }).Item.Assets[0].Source);
        }

        [Fact]
        public void FailedUploadRegistersNothing()
        {
            ServiceConnector connector = LoggedIn();

            Tuple<bool, ErrorMessage> outcome = Publish(new ContentPublisher(connector, new MemoryProvider() { Fail = true }), NewItem("Tree", "Model"));

            Assert.False(outcome.Item1);
            Assert.Equal(11068, outcome.Item2.ErrorCode);
            // Besides the error code, the catalogue must hold no items, so a failed upload leaves
            // nothing registered.
            Assert.Equal(0, Service.Catalogue.ItemCount);
        }

        [Fact]
        public void PublishWithoutAProviderThrows()
        {
            // No provider is given to the publisher, and PublishAsync is expected to throw right
            // away rather than report through a callback.
            Assert.Throws<Exception>(() => new ContentPublisher(Connect()).PublishAsync(new PublishData(NewItem("Tree", "Model"), false, null, null, null)));
        }
    }
}
