/*
 * Keeps a node tree in step with a directory of sound files, with one child SoundFile node per
 * .mp3 file and one child SoundFolder node per subdirectory. OnInit sets the media path first and
 * then scans Path, so the scan uses whatever that call leaves in Path. BuildImagesFromSubDir adds
 * nodes for new entries and drops nodes whose file or directory has gone. It recurses only into
 * folders it has just created. DeleteDataFile and MoveData act on the directory on disk.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
namespace DorroFen.MediaFile
{
    [Serializable]
    [NodeInfo(DisplayName = "Folder", Icon = "Folder.svg", Info = "Stores sound files.", Parents = "DorroFen.MediaFile.SoundFolder, DorroFen", ConfigPanel = "General.Config.SoundsPanel", FolderNode = true)]
    public class SoundFolder : NodeBase, IMediaFile
    {
        string mPath;
        public SoundFolder() : base()
        {
        }
        public SoundFolder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        public string Path
        {
            get
            {
                return mPath;
            }
            set
            {
                mPath = value;
                OnPropertyChanged("Path");
            }
        }
        /// <summary>
        /// A new one-element array is built on each read.
        /// </summary>
        public static string[] FileTypes => new string[1] { ".mp3" };
        protected override void OnInit()
        {
            base.OnInit();
            ((IMediaFile)this).UpdateMediaPath(Host.Id, System.IO.Path.Combine(Host.BuildingFilePath, "Media", "Sounds"));
            BuildImagesFromSubDir(base.Host, this.Path);
        }
        /// <summary>
        /// Brings the children of host in line with soundsDir. If the directory is missing, nothing
        /// is added and nothing is removed.
        /// </summary>
        public static void BuildImagesFromSubDir(NodeHost host, string soundsDir)
        {
            if (!Directory.Exists(soundsDir))
            {
                return;
            }
            // Only the top level of this directory is listed here; subdirectories are handled in
            // the second half.
            string[] files = Directory.GetFiles(soundsDir);
            foreach (string file in files)
            {
                bool known = false;
                foreach (NodeHost child in host.GetChildrenOfType<SoundFile>())
                {
                    // Matching is by exact file name, so only a child with the same name counts as
                    // present.
                    if (System.IO.Path.GetFileName(file) == child.Name)
                    {
                        known = true;
                    }
                }
                // Example: Bell.MP3 with no child of that name passes the extension test, which
                // ignores case, and is added as Bell.MP3.
                if (!known)
                {
                    bool isSound = false;
                    // The file's own extension is compared, ignoring case.
                    foreach (string type in FileTypes)
                    {
                        if (string.Equals(System.IO.Path.GetExtension(file), type, StringComparison.OrdinalIgnoreCase))
                        {
                            isSound = true;
                        }
                    }
                    if (isSound)
                    {
                        string name = System.IO.Path.GetFileName(file);
                        host.AddSubnode(name, new SoundFile());
                    }
                }
            }
            // Removal waits until the scan over children ends; a child stays only while a file of
            // the same name, of any type, is present.
            List<NodeHost> filesToRemove = new List<NodeHost>();
            foreach (NodeHost child in host.GetChildrenOfType<SoundFile>())
            {
                bool exists = false;
                foreach (string file in files)
                {
                    if (System.IO.Path.GetFileName(file) == child.Name)
                    {
                        exists = true;
                    }
                }
                if (!exists)
                {
                    filesToRemove.Add(child);
                }
            }
            foreach (NodeHost item in filesToRemove)
            {
                item.Remove();
            }
            string[] directories = Directory.GetDirectories(soundsDir);
            foreach (string dir in directories)
            {
                bool known = false;
                foreach (NodeHost child in host.GetChildrenOfType<SoundFolder>())
                {
                    if (System.IO.Path.GetFileName(dir) == child.Name)
                    {
                        known = true;
                    }
                }
                if (!known)
                {
                    string name = System.IO.Path.GetFileName(dir);
                    // The new node is filled at once by recursion; folder nodes that already exist
                    // are not rescanned by this call.
                    BuildImagesFromSubDir(host.AddSubnode(name, new SoundFolder()), dir);
                }
            }
            // Same deferred removal as for files, matched on directory name.
            List<NodeHost> foldersToRemove = new List<NodeHost>();
            foreach (NodeHost child in host.GetChildrenOfType<SoundFolder>())
            {
                bool exists = false;
                foreach (string dir in directories)
                {
                    if (System.IO.Path.GetFileName(dir) == child.Name)
                    {
                        exists = true;
                    }
                }
                if (!exists)
                {
                    foldersToRemove.Add(child);
                }
            }
            foreach (NodeHost item in foldersToRemove)
            {
                item.Remove();
            }
        }
        /// <summary>
        /// Deletes the whole directory and everything under it; nothing happens if it is already
        /// absent.
        /// </summary>
        public void DeleteDataFile()
        {
            if (Directory.Exists(Path))
            {
                Directory.Delete(Path, recursive: true);
            }
        }
        public void SetDataFile(Stream ms)
        {
        }
        /// <summary>
        /// A folder has no single data stream, so null is returned and SetDataFile ignores its
        /// input.
        /// </summary>
        public Stream GetDataFile()
        {
            return null;
        }
        public void MoveData(string newObjectPath)
        {
            // Example: General\Files\Sounds\Alarms for a node named Fire becomes
            // BuildingFilePath/Media/Sounds/Alarms/Fire, with separators suited to the platform.
            newObjectPath = System.IO.Path.Combine(base.Host.BuildingFilePath, newObjectPath.Replace("General\\Files\\Sounds", "Media\\Sounds").Replace('\\', System.IO.Path.DirectorySeparatorChar), base.Host.Name);
            // The move happens only when the target differs and the source exists. Directory.Move
            // throws if the target already exists, and the media path is updated only after a move
            // that succeeds.
            if (Path != newObjectPath && Directory.Exists(Path))
            {
                Directory.Move(Path, newObjectPath);
                ((IMediaFile)this).UpdateMediaPath(Host.Id, newObjectPath);
            }
        }
    }
}
