using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;

namespace BOSCommon.References
{
    /// <summary>
    /// Reference to an image of the media library (General\Files\Images). The path may be given
    /// in full or relative to the images folder.
    /// </summary>
    [Serializable]
    [Editor("TypeEditors.ImagePathTypeEditor")]
    public partial class ImageReference : ReferenceBase
    {
        /// <summary>Tree path of the images folder.</summary>
        public const string ImagesPath = "General\\Files\\Images";

        public ImageReference()
        {
        }

        public ImageReference(string path)
        {
            ObjectName = path ?? string.Empty;
        }

        /// <summary>A copy of the reference (the image editor's pick), resolved as the original is.</summary>
        public ImageReference(ImageReference image) : this(image?.ObjectName)
        {
            ReferencedHost = image?.ReferencedHost;
        }

        public ImageReference(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>Full tree path of the image, also when ObjectName is relative to the images folder.</summary>
        protected override string TargetPath => ObjectName.StartsWith(ImagesPath + "\\") ? ObjectName : ImagesPath + "\\" + ObjectName;

        /// <summary>
        /// Path the web clients load the image from: Media/Images/..., with forward slashes; empty
        /// for no image.
        /// </summary>
        public string WebPath
        {
            get
            {
                if (Empty)
                    return string.Empty;

                return "Media/Images/" + TargetPath.Substring(ImagesPath.Length + 1).Replace('\\', '/');
            }
        }
    }
}
