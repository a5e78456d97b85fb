using System;

namespace MelleVex.Data
{
    /// <summary>
    /// Serves as an interface for a provider of an imml document.
    /// </summary>
    public interface IDocumentProvider : IDisposable
    {
        event EventHandler<EventArgs> PlaybackCompleted;

        #region Supported Methods

        //methods/event supported, player uses this to change functionality

        /// <summary>
        /// Gets a value indicating whether this document provider allows seeking
        /// </summary>
        /// <value><c>true</c> if this instance supports seek; otherwise, <c>false</c>.</value>
        bool SupportsSeek { get; }

        /// <summary>
        /// Gets a value indicating whether this instance supports next.
        /// </summary>
        /// <value><c>true</c> if this instance supports next; otherwise, <c>false</c>.</value>
        bool SupportsNext { get; }

        /// <summary>
        /// Gets a value indicating whether this instance supports previous.
        /// </summary>
        /// <value><c>true</c> if this instance supports previous; otherwise, <c>false</c>.</value>
        bool SupportsPrevious { get; }

        /// <summary>
        /// Gets a value indicating whether this instance supports pause.
        /// </summary>
        /// <value><c>true</c> if this instance supports pause; otherwise, <c>false</c>.</value>
        bool SupportsPause { get; }

        /// <summary>
        /// Gets a value indicating whether this instance supports play.
        /// </summary>
        /// <value><c>true</c> if this instance supports play; otherwise, <c>false</c>.</value>
        bool SupportsPlay { get; }

        #endregion

        #region Explicit Validation
        //Validation as to whether a method can be called
        //must be called BEFORE trying to call method

        /// <summary>
        /// Gets a value indicating whether this instance can play.
        /// </summary>
        /// <value><c>true</c> if this instance can play; otherwise, <c>false</c>.</value>
        bool CanPlay { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can stop.
        /// </summary>
        /// <value><c>true</c> if this instance can stop; otherwise, <c>false</c>.</value>
        bool CanStop { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can navigate next.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can navigate next; otherwise, <c>false</c>.
        /// </value>
        bool CanNavigateNext { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can navigate previous.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can navigate previous; otherwise, <c>false</c>.
        /// </value>
        bool CanNavigatePrevious { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can pause.
        /// </summary>
        /// <value><c>true</c> if this instance can pause; otherwise, <c>false</c>.</value>
        bool CanPause { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can seek.
        /// </summary>
        /// <value><c>true</c> if this instance can seek; otherwise, <c>false</c>.</value>
        bool CanSeek { get; }

        #endregion

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        TimeSpan Length { get; }

        bool IsDocumentSupported(string uri);

        /// <summary>
        /// Returns the markup for the uri as a string. The handler receives download progress as a
        /// float.
        /// </summary>
        string GetImml(string uri, RequestProgressHandler handler);

        /// <summary>
        /// Separate callbacks for a retrieved document and for a loaded one. Both receive the same
        /// collection type.
        /// </summary>
        void OnDocumentRetrieved(ImmlElementCollection document);
        void OnDocumentLoaded(ImmlElementCollection document);

        /// <summary>
        /// LoadResources and UnloadResources take the same store type, so whatever a provider adds
        /// to a store it can remove from that store.
        /// </summary>
        void LoadResources(IResourceStore resourceStore);

        void UnloadResources(IResourceStore resourceStore);

        /// <summary>
        /// Plays this provider.
        /// </summary>
        /// <remarks><see cref="CanPlay"/> should be checked prior to calling this method.</remarks>
        void Play();

        /// <summary>
        /// Stops this provider.
        /// </summary>
        /// <remarks><see cref="CanStop"/></remarks> should be checked prior to calling this method.
        void Stop();

        /// <summary>
        /// Gets or sets whether to pause playback.
        /// </summary>
        bool Pause { get; set; }

        /// <summary>
        /// Gets or sets a TimeSpan instance which represents the current position within the timeline.
        /// </summary>
        /// <remarks>
        /// <see cref="CanSeek"/> should be checked prior to using this property.
        /// </remarks>
        TimeSpan Seek { get; set; }

        /// <summary>
        /// Performs any updating necessary for this IDocumentProvider.
        /// </summary>
        void Update();
    }
}
