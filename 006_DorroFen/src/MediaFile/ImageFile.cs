/*
 * Represents one image as a node under image folders and keeps its file on disk in step with the
 * node tree. On init it refreshes the Image reference and registers the file's location under the
 * building's media directory. Data calls read, write and delete the file at Path, and MoveData
 * relocates that file when the node moves. Node paths map to disk paths by replacing
 * General\Files\Images with Media\Images.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace DorroFen.MediaFile
{
    [NodeInfo(
        DisplayName = "Image File",
        Icon = "ImageFile.svg",
        Info = "Image file.",
        Parents = "DorroFen.MediaFile.ImageFolder, DorroFen",
        ConfigPanel = "General.Config.ImagePanel",
        NodeIcon = true,
        FileNode = true,
        FileTypeFilter = "Images|*.jpg;*.png;*.gif;*.svg|JPG image|*.jpg|PNG image|*.png|GIF image|*.gif|SVG image|*.svg",
        FileLoadOnAdd = true
    )]
    [Serializable]
    public class ImageFile : NodeBase, IMediaFile
    {
        private string path;

        public ImageFile()
        {
        }

        public ImageFile(SerializationInfo info, StreamingContext ctxt)
           : base(info, ctxt)
        {
        }

        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                this.OnPropertyChanged("Path");
            }
        }

        [NodeSetting(Hidden = true)]
        public BOSCommon.References.ImageReference Image
        {
            // The reference is the node path with every occurrence of General\Files\Images\
            // removed, so General\Files\Images\Logos\a.png gives Logos\a.png; with no host, null
            // is passed.
            get { return new ImageReference(Host?.Path.Replace("General\\Files\\Images\\", "")); }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Update "Image" value, since source may have been changed
            Host.ForcePropertyChange("Image");
            // Update media path in registry
            string MedPath = Host.Path.Replace("General\\Files\\Images", "Media\\Images");
            // The node path uses backslashes, so on Linux they become slashes before combining;
            // General\Files\Images\Logos\a.png maps to Media/Images/Logos/a.png under
            // BuildingFilePath.
            if (OperatingSystem.IsLinux())
            {
                MedPath = MedPath.Replace('\\', '/');
            }
            ((IMediaFile)this).UpdateMediaPath(Host.Id, System.IO.Path.Combine(Host.BuildingFilePath, MedPath));
        }

        public void SetDataFile(Stream ms)
        {
            NodeBaseData.SetDataFile(Path, ms);
        }

        public Stream GetDataFile()
        {
            return NodeBaseData.GetDataFile(Path);
        }

        public void DeleteDataFile()
        {
            NodeBaseData.DeleteDataFile(Path);
        }

        public void MoveData(string newObjectPath)
        {
            try
            {
                string MedPath = newObjectPath.Replace("General\\Files\\Images", "Media\\Images").Replace('\\', System.IO.Path.DirectorySeparatorChar);
                // newObjectPath is the new parent's node path and the node's own name is appended,
                // so parent General\Files\Images\Icons and name a.png give
                // BuildingFilePath/Media/Images/Icons/a.png on Linux.
                string newpath = System.IO.Path.Combine(Host.BuildingFilePath, MedPath, Host.Name);
                // A file is moved only if it exists and the target differs; a failed move is
                // passed on to the caller and the registered path is left as it was.
                if (Path != newpath && File.Exists(Path))
                {
                    File.Move(Path, newpath);

                    ((IMediaFile)this).UpdateMediaPath(Host.Id, newpath);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
