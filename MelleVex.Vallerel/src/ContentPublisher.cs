/*
 * Publishes an item in two steps on a thread-pool thread. First the packed bytes go to the content
 * provider through PutAsync. Only if that upload succeeds is the item's record sent to the service
 * connector, as a put or, in update mode, as an update. PublishData carries the item, the upload
 * data and both callbacks through the queue. The outcome reaches the caller only through
 * ResultHandler, with either the service's error message or a fixed upload-failure error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MelleVex.Data;

namespace MelleVex.Vallerel {
	public delegate void PublishResultHandler(bool success, MelleVex.Data.ErrorMessage error);
	public delegate void PublishStatusHandler(double progress, long bytesRemaining, Object customData);

	public class PublishData {

        public global::Vallerel.Item Item { get; set; }
		public PutData PutData { get; set; }
		public PublishResultHandler ResultHandler { get; set; }
		public PublishStatusHandler StatusHandler { get; set; }
		public bool UpdateMode { get; set; }

        public PublishData(global::Vallerel.Item item, bool updateMode, PutData putData, PublishStatusHandler statusHandler, PublishResultHandler handler) {
			Item = item;
			UpdateMode = updateMode;
			PutData = putData;
			ResultHandler = handler;
			StatusHandler = statusHandler;
		}
	}

	public class ContentPublisher {
		private IContentProvider _ContentProvider;
		private MelleVex.Vallerel.VPWS.ServiceConnector _ServiceConnector;

		public IContentProvider ContentProvider {
			get { return _ContentProvider; }
			set { _ContentProvider = value; }
		}

		public ContentPublisher(MelleVex.Vallerel.VPWS.ServiceConnector serviceConnector) {
			_ServiceConnector = serviceConnector;
		}

		public ContentPublisher(MelleVex.Vallerel.VPWS.ServiceConnector serviceConnector, IContentProvider contentProvider)
			: this(serviceConnector) {
			_ContentProvider = contentProvider;
		}

		/// <summary>
		/// Only the provider's presence is checked here; the rest runs on a pool thread, so
		/// failures there are not thrown to this caller.
		/// </summary>
		public void PublishAsync(PublishData data) {
			if (_ContentProvider == null) {
				throw new Exception("Content Provider must be assigned before attempting to publish");
			}

			ThreadPool.QueueUserWorkItem(new WaitCallback(_PublishAsync),data);
		}

		private void _PublishAsync(Object o) {
			PublishData data = o as PublishData;
			// The first asset's Source is lowercased before upload, which changes the item that
			// PublishData holds.
			data.Item.Assets[0].Source = data.Item.Assets[0].Source.ToLower();
			_ContentProvider.PutAsync(
				data.PutData, 
				data.StatusHandler,
				delegate(bool success, MelleVex.Data.ErrorMessage error) {
					if (success) {
						MelleVex.Vallerel.VPWS.Response.ResponseBase response = null;
						if (data.UpdateMode) {
                            response = _ServiceConnector.Update(new MelleVex.Vallerel.VPWS.Request.UpdateRequest(){ ItemContainer =  new global::Vallerel.ItemContainer(){Items = new List<global::Vallerel.Item>{data.Item} }});
						} else {
                            response = _ServiceConnector.Put(new MelleVex.Vallerel.VPWS.Request.PutRequest() { ItemContainer = new global::Vallerel.ItemContainer() { Items = new List<global::Vallerel.Item> { data.Item } } });
						}
						// HasError is true only for a non-null ErrorMessage with a nonzero code,
						// and that message is passed on to the caller unchanged.
						if (response.HasError) {
							data.ResultHandler(false, response.ErrorMessage);
						} else {
							data.ResultHandler(true, null);
						}
					} else {
						data.ResultHandler(false, new MelleVex.Data.ErrorMessage(){ ErrorCode = 11068, ErrorDescription = "Failed to put content to the requested destination", Timestamp = DateTime.Now });
					}
				}
			);
		}

	}
}
