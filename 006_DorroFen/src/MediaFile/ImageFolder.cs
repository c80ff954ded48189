/*
 * Mirrors a directory of images as a tree of folder and image-file nodes. On init a folder
 * registers its media location as image files do, then BuildImagesFromSubDir brings its children
 * in line with the directory held in Path. Subdirectories and image files found on disk gain
 * nodes, and nodes with no matching entry are removed. Moving or deleting the folder moves or
 * deletes the whole directory.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace DorroFen.MediaFile
{
    [NodeInfo(
        DisplayName = "Folder",
        Icon = "Folder.svg",
        Info = "Stores images.",
        Parents = "DorroFen.MediaFile.ImageFolder, DorroFen",
        ConfigPanel = "General.Config.ImagesPanel",
        FolderNode = true)]
    [Serializable]
    public class ImageFolder : NodeBase, IMediaFile
    {
        private string path;

        public ImageFolder()
        {
        }

        public ImageFolder(SerializationInfo info, StreamingContext ctxt)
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

        /// <summary>
        /// Allowed image extensions with their leading dot, matched ignoring case; a new array is
        /// returned on each read.
        /// </summary>
        public static string[] FileTypes
        {
            get { return new string[] { ".png", ".jpg", ".gif", ".svg" }; }
        }

        protected override void OnInit()
        {
            base.OnInit();
            string MedPath = Host.Path.Replace("General\\Files\\Images", "Media\\Images");
            if (OperatingSystem.IsLinux())
            {
                MedPath = MedPath.Replace('\\', '/');
            }
            ((IMediaFile)this).UpdateMediaPath(Host.Id, System.IO.Path.Combine(Host.BuildingFilePath, MedPath));

            BuildImagesFromSubDir(Host, Path);
        }

        /// <summary>
        /// Deletes the directory with all its contents; a missing directory is left alone without
        /// error.
        /// </summary>
        public void DeleteDataFile()
        {
            if (Directory.Exists(Path))
                Directory.Delete(Path, true);
        }

        /// <summary>
        /// A folder holds no data of its own, so writing does nothing and reading returns null.
        /// </summary>
        public void SetDataFile(Stream ms)
        {
        }

        public Stream GetDataFile()
        {
            return null;
        }

        public void MoveData(string newObjectPath)
        {
            // As for image files, the new parent's node path is mapped from General\Files\Images
            // to Media\Images under BuildingFilePath and the folder's own name is appended.
            newObjectPath = System.IO.Path.Combine(Host.BuildingFilePath, newObjectPath.Replace("General\\Files\\Images", "Media\\Images").Replace('\\', System.IO.Path.DirectorySeparatorChar), Host.Name);
            if (Path != newObjectPath && Directory.Exists(Path))
            {
                Directory.Move(Path, newObjectPath);
                ((IMediaFile)this).UpdateMediaPath(Host.Id, newObjectPath);
            }
        }

        /// <summary>
        /// Syncs the children of host with imagesDir. If the directory is missing, nothing changes
        /// and existing child nodes are kept. Names are compared exactly, with case-sensitive
        /// ordinal string equality.
        /// </summary>
        public static void BuildImagesFromSubDir(NodeHost host, string imagesDir)
        {
            if (!Directory.Exists(imagesDir))
            {
                return;
            }
            string[] dirs = Directory.GetDirectories(imagesDir);
            foreach (string dir in dirs)
            {
                string f = System.IO.Path.GetFileName(dir);
                // Only folders added in this pass are descended into; folder nodes that already
                // exist are not re-scanned from here.
                if (!host.GetChildrenOfType<ImageFolder>().Select(x => x.Name).Contains(f))
                {
                    string dn = System.IO.Path.GetFileName(dir);
                    BuildImagesFromSubDir(host.AddSubnode(dn, new ImageFolder()), dir);
                }
            }
            // remove nonexistant sub folders
            var imageFoldersToRemove = new System.Collections.Generic.List<NodeHost>();
            // Removals are collected first and done after the loop, so the child list is not
            // changed while it is being enumerated; an empty directory removes every child folder
            // node.
            foreach (var imgSun in host.GetChildrenOfType<ImageFolder>())
            {
                bool exists = false;
                foreach (var f in dirs)
                {
                    if (System.IO.Path.GetFileName(f) == imgSun.Name)
                    {
                        exists = true;
                    }
                }
                if (!exists)
                    imageFoldersToRemove.Add(imgSun);
            }
            foreach (var rf in imageFoldersToRemove)
            {
                rf.Remove();
            }

            string[] files = Directory.GetFiles(imagesDir);
            foreach (string file in files)
            {
                bool known = false;
                foreach (var imgF in host.GetChildrenOfType<ImageFile>())
                {
                    if (System.IO.Path.GetFileName(file) == imgF.Name)
                    {
                        known = true;
                    }
                }
                if (!known)
                {
                    bool isImage = false;
                    // A file becomes an ImageFile node only if its extension is in FileTypes, so
                    // Photo.PNG is added while notes.txt is skipped.
                    foreach (var type in FileTypes)
                    {
                        // The file's own extension is compared, ignoring case.
                        if (string.Equals(System.IO.Path.GetExtension(file), type, StringComparison.OrdinalIgnoreCase))
                        {
                            isImage = true;
                        }
                    }
                    if (isImage)
                    {
                        string fn = System.IO.Path.GetFileName(file);
                        host.AddSubnode(fn, new ImageFile());
                    }
                }
            }
            // remove nonexistant image files
            var imageFilesToRemove = new System.Collections.Generic.List<NodeHost>();
            // Image-file nodes are checked against all file names in the directory, not just
            // images, so a node is removed only when no file of its name remains.
            foreach (var imgf in host.GetChildrenOfType<ImageFile>())
            {
                bool exists = false;
                foreach (var f in files)
                {
                    if (System.IO.Path.GetFileName(f) == imgf.Name)
                    {
                        exists = true;
                    }
                }
                if (!exists)
                    imageFilesToRemove.Add(imgf);
            }
            foreach (var rf in imageFilesToRemove)
            {
                rf.Remove();
            }
        }
    }
}
