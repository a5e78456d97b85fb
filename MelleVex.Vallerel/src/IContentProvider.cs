/*
 * Uploads content and checks or deletes it by URI; ContentPublisher uses the PutData overload of
 * PutAsync, and providers are disposable.
 */
using System;

namespace MelleVex.Vallerel {
	public interface IContentProvider:IDisposable {
		bool FileExists(string uri);
		bool Delete(string uri);
		void PutAsync(string localFile, string destination, PublishStatusHandler statusHandler, PublishResultHandler completedHandler);

		void PutAsync(PutData putData, PublishStatusHandler status, PublishResultHandler result);
	}
}
