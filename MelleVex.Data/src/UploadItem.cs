using System.Collections.Generic;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents a file to upload.
    /// </summary>
    public class UploadItem
    {
        private string _SourcePath;
        private string _DestinationFolder;
        private string _DestinationVirtualPath;
        private string _DestinationName;
        private bool _Overwrite;
        private bool _Skipped;
        /// <summary>
        /// BytesTransferred is set separately from TotalBytes, and nothing here keeps it within
        /// 0..TotalBytes.
        /// </summary>
        private long _TotalBytes;
        private long _BytesTransferred;
        private bool _Uploaded;
        private Dictionary<string, string> _Metadata;
        private string _Hash;
        private object _Tag;

        /// <summary>
        /// The path to the file on the local filesystem.
        /// </summary>
        public string SourcePath
        {
            get { return _SourcePath; }
            set { _SourcePath = value; }
        }

        /// <summary>
        /// The folder to which the file should be uploaded.
        /// </summary>
        public string DestinationFolder
        {
            get { return _DestinationFolder; }
            set { _DestinationFolder = value; }
        }

        /// <summary>
        /// The full url to the uploaded file (ie. VirtualPath + Filename)
        /// </summary>
        public string DestinationFilename
        {
            // Plain concatenation with no separator, so the virtual path must end with a slash;
            // "/Images/" + "file.jpg" gives "/Images/file.jpg", while "/Images" gives
            // "/Imagesfile.jpg". A null part counts as empty.
            get { return _DestinationVirtualPath + _DestinationName; }
        }

        /// <summary>
        /// The virtual path of the destination folder (ie, /Images/)
        /// </summary>
        public string DestinationVirtualPath
        {
            get { return _DestinationVirtualPath; }
            set { _DestinationVirtualPath = value; }
        }

        /// <summary>
        /// The new filename of the uploaded file (ie, file.jpg).
        /// </summary>
        public string DestinationName
        {
            get { return _DestinationName; }
            set { _DestinationName = value; }
        }

        /// <summary>
        /// Whether to overwrite a file with the same name at the destination path.
        /// </summary>
        public bool Overwrite
        {
            get { return _Overwrite; }
            set { _Overwrite = value; }
        }

        /// <summary>
        /// Whether or not the upload should be skipped (ie. file.jpg already exists at the destination and overwrite flag is set to false).
        /// </summary>
        public bool Skipped
        {
            get { return _Skipped; }
            set { _Skipped = value; }
        }

        /// <summary>
        /// The total number of bytes in the file.
        /// </summary>
        public long TotalBytes
        {
            get { return _TotalBytes; }
            set { _TotalBytes = value; }
        }

        /// <summary>
        /// The number of bytes the file has transferred.
        /// </summary>
        public long BytesTransferred
        {
            get { return _BytesTransferred; }
            set { _BytesTransferred = value; }
        }

        /// <summary>
        /// Whether the file successfully uploaded or not.
        /// </summary>
        public bool Uploaded
        {
            get { return _Uploaded; }
            set { _Uploaded = value; }
        }

        /// <summary>
        /// Contains any metadata as key/value pairs to associate with the file.
        /// </summary>
        public Dictionary<string, string> Metadata
        {
            get { return _Metadata; }
            set { _Metadata = value; }
        }

        /// <summary>
        /// Custom calculated hash for the file.
        /// </summary>
        public string Hash
        {
            get { return _Hash; }
            set { _Hash = value; }
        }

        
        /// <summary>
        /// Additional data to associate with the upload item.
        /// </summary>
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        /// <summary>
        /// Metadata starts as an empty dictionary here, so callers can add entries without a null
        /// check. Hash and Tag stay null and Overwrite is false.
        /// </summary>
        public UploadItem(string sourcePath, string destFolderName, string destVirtualPath, string destFileName, long bytes)
        {
            _Uploaded = false;
            _SourcePath = sourcePath;
            _DestinationFolder = destFolderName;
            _DestinationName = destFileName;
            _DestinationVirtualPath = destVirtualPath;
            _TotalBytes = bytes;
            _Metadata = new Dictionary<string, string>();
            _Overwrite = false;
        }

        /// <summary>
        /// The readable and writeable arguments are accepted but not stored. Metadata is kept as
        /// passed, so a null argument leaves Metadata null.
        /// </summary>
        public UploadItem(string sourcePath, string destFolderName, string destVirtualPath, string destFileName, long bytes, Dictionary<string,string> meta, bool readable, bool writeable, string hash)
        {
            _Uploaded = false;
            _SourcePath = sourcePath;
            _DestinationFolder = destFolderName;
            _DestinationName = destFileName;
            _DestinationVirtualPath = destVirtualPath;
            _TotalBytes = bytes;
            _Metadata = meta;
            _Hash = hash;
            _Overwrite = false;
        }

        /// <summary>
        /// Metadata is kept by reference as passed, and may be null. Overwrite always starts false
        /// whichever constructor is used.
        /// </summary>
        public UploadItem(string sourcePath, string destFolderName, string destVirtualPath, string destFileName, long bytes, Dictionary<string, string> meta, string hash, object tag)
        {
            _Uploaded = false;
            _SourcePath = sourcePath;
            _DestinationFolder = destFolderName;
            _DestinationName = destFileName;
            _DestinationVirtualPath = destVirtualPath;
            _TotalBytes = bytes;
            _Metadata = meta;
            _Hash = hash;
            _Overwrite = false;
            _Tag = tag;
        }
    }
}
