/*
 * Media keeps the building's Images and Sounds folder nodes and the Media directory under the
 * building file path, and fills that directory from the zip resource embedded in the BOSDefault
 * assembly. When the node starts, InitMedia first creates the two folder nodes if the node has no
 * children. If the Media directory is missing, it unpacks all defaults with overwrite. If the
 * directory exists but the recorded LastMergeVersion differs from the current version, it merges
 * in only the files that are new. LoadDefaultMedia performs the extraction and then re-initialises
 * both folder nodes. GetImages returns the subfolders and image files of one image folder.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.References;
using System.IO.Compression;
using BOSCommon.Helpers.Cloud;
using DorroFen.MediaFile;
using System.Text.Json;
using System;
using BOSCommon.Cloud;
using BOSCommon.Node.Object;


namespace DorroFen
{
    /// <summary>
    /// Result of GetImages: node paths of the folders to show and image references whose ObjectName
    /// is the path of an image node.
    /// </summary>
    [Serializable]
    public class ImageData
    {
        public List<ImageReference> Images;

        public List<string> Folders;
    }

    [Serializable]
    [NodeInfo(DisplayName = "Files", Icon = "Media.svg", Info = "Node storing image and sound files.", ConfigPanel = "General.Config.MediaPanel", SystemNode = true)]
    public class Media : NodeBase
    {

        #region Constructors

        public Media()
        {

        }


        public Media(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) { }

        #endregion

        /// <summary>
        /// Holds the version string of the last default-media merge; InitMedia compares it with the
        /// current version to decide whether a merge is needed.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public string LastMergeVersion { get => _lastMergeVersion; set { _lastMergeVersion = value; OnPropertyChanged(nameof(LastMergeVersion)); } }
        string _lastMergeVersion;

        /// <summary>The defaults from BOSDefault are unpacked (or merged after an update) when the node starts.</summary>
        protected override async Task OnStartAsync()
        {
            // The base start runs first, so the host is fully started before the media nodes and
            // files are set up.
            await base.OnStartAsync();
            InitMedia();
        }

        #region System functions

        public void InitMedia()
        {
            // Images is added first and Sounds second; LoadDefaultMedia relies on this order
            // because it reads children 0 and 1.
            if (Host.GetChildrenCount() == 0)
            {
                Host.AddSubnode("Images", new ImageFolder());
                Host.AddSubnode("Sounds", new SoundFolder());
            }
            // A missing Media directory means a full unpack with overwrite. This branch returns
            // before LastMergeVersion is set, so the next start also runs a merge that does not
            // overwrite and skips every file already present.
            if (!Directory.Exists(Path.Combine(Host.BuildingFilePath, "Media")))
            {
               
                LoadDefaultMedia(true);
                return;
            }
            
            // This comparison is also true on the first run with an existing directory, when
            // LastMergeVersion is still null, so that case merges too.
            if (LastMergeVersion != BOSCommon.Helpers.Instance.GlobalVariables.GetVersionOld().ToString())
            {
                LoadDefaultMedia(false);
                LastMergeVersion = BOSCommon.Helpers.Instance.GlobalVariables.GetVersionOld().ToString();
            }

        }

        [NodeFunction]
        public void LoadDefaultMedia(bool overwrite)
        {
            // With overwrite, the whole Media directory is deleted first, so files that are no
            // longer in the archive disappear as well.
            if (overwrite)
            {
                string mediaFolderPath = Path.Combine(Host.BuildingFilePath, "Media");
                if (Directory.Exists(mediaFolderPath))
                    Directory.Delete(mediaFolderPath, true);
            }
            // Once the files are on disk, the first two children (Images and Sounds, in
            // InitMedia's order) get HostInit; the casts require both children to be HostObject
            // nodes.
            ExtractImagesFromZip(overwrite);
            ((HostObject)Host.GetChild(0).NodeObject).HostInit();
            ((HostObject)Host.GetChild(1).NodeObject).HostInit();
        }

        /// <summary>
        /// Existing files are skipped when overwrite is false. An IOException is ignored;
        /// any other error is reported to the server.
        /// </summary>
        private void ExtractImagesFromZip(bool overwrite)
        {
            try
            {
                // If the resource is absent, the stream is null and the ZipArchive constructor
                // throws ArgumentNullException; that exception is not an IOException, so it
                // reaches the general catch and is reported.
                using (Stream stream = Assembly.Load("BOSDefault").GetManifestResourceStream("BOSDefault.Media.zip"))
                using (ZipArchive archive = new ZipArchive(stream))
                {
                    // Extract the contents of the ZIP file to the specified path
                    string buildingPath = Host.BuildingFilePath;
                    // ExtractToDirectory with overwrite true replaces every file that already
                    // exists with the archive's copy.
                    if (overwrite)
                    {
                        archive.ExtractToDirectory(buildingPath, overwrite);
                    }
                    else
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            string destination = Path.GetFullPath(Path.Combine(buildingPath, entry.FullName));
                            // An entry with an empty Name is a directory entry (its full name ends
                            // with a slash), so the code only creates the directory and extracts
                            // nothing.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Directory.CreateDirectory(destination);
                                continue;
                            }
                            // Existing files are kept, so files a user changed or added under
                            // Media stay as they are during a merge.
                            if (File.Exists(destination))
                                continue;
                            // Creating the parent directory here covers archives that list a file
                            // without a separate entry for its directory.
                            Directory.CreateDirectory(Path.GetDirectoryName(destination));
                            entry.ExtractToFile(destination, false);
                        }
                    }
                }
            }
            catch (IOException)
            {
                //No Files
            }
            catch (Exception ex)
            {
                Host?.Server?.Exception(ex, "Error extracting default media files.");
            }
        }

        /// <summary>
        /// Returns the listing for the image folder named by a full node path; a path naming an
        /// image file lists that file's folder instead.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public ImageData GetImages(string path)
        {
            ImageData imageData = new ImageData() { Folders = new List<string> { }, Images = new List<ImageReference> { } };
            
            // The Images host prefix is stripped to give a relative path; for example,
            // ImagesHost.Path + "\\Cars\\Red" becomes "Cars\\Red", and a path without that prefix
            // becomes "".
            path = path.StartsWith(Host.ImagesHost.Path + "\\") ? path.Replace(Host.ImagesHost.Path + "\\", "") : "";
            NodeHost node = Host.ImagesHost.GetNode(path, true);
            if (node.NodeObject is ImageFile)
            {
                node = node.Parent;
            }
            // The parent folder's path is added before any children, so when present it is always
            // the first entry in Folders.
            if (node.Parent.NodeObject is ImageFolder)
            {
                imageData.Folders.Add(node.Parent.Path);
            }
            // A path that resolves to something other than an image folder returns with, at most,
            // the parent entry.
            if (!(node.NodeObject is ImageFolder))
            {
                return imageData;
            }
            // Subfolders go to Folders and image files to Images, both in child order; children of
            // any other type are skipped.
            foreach (NodeHost child in node.GetChildren())
            {
                if (child.NodeObject is ImageFolder)
                {
                    imageData.Folders.Add(child.Path);
                }
                else if (child.NodeObject is ImageFile)
                {
                    ImageReference item = new ImageReference
                    {
                        ObjectName = child.Path
                    };
                    imageData.Images.Add(item);
                }
            }
            return imageData;
        } 
        #endregion
    }
}
