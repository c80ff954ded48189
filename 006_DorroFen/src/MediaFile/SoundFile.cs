/*
 * Represents one MP3 sound as a node under sound folders, handled on disk like image files. On
 * init it refreshes the Sound value and registers its location, data calls use the file at Path,
 * and MoveData relocates that file. Node paths map to disk by replacing General\Files\Sounds with
 * Media\Sounds.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace DorroFen.MediaFile
{
    [NodeInfo(
        DisplayName = "Sound File",
        Icon = "SoundFile.svg",
        Info = "Sound file.",
        Parents = "DorroFen.MediaFile.SoundFolder, DorroFen",
        ConfigPanel = "General.Config.SoundPanel",
        FileNode = true,
        FileTypeFilter = "MP3|*.mp3",
        FileLoadOnAdd = true
    )]
    [Serializable]
    public class SoundFile : NodeBase, IMediaFile
    {
        private string path;
        public SoundFile()
        {
        }

        public SoundFile(SerializationInfo info, StreamingContext ctxt)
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
        public string Sound
        {
            // Every occurrence of General\Files\Sounds\ is removed, so
            // General\Files\Sounds\Alerts\beep.mp3 gives Alerts\beep.mp3.
            get { return Host?.Path.Replace("General\\Files\\Sounds\\", ""); }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Update "Sound" value, since source may have been changed
            Host.ForcePropertyChange("Sound");
            // Update media path in registry
            string MedPath = Host.Path.Replace("General\\Files\\Sounds", "Media\\Sounds").Replace('\\', System.IO.Path.DirectorySeparatorChar);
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
            // Backslashes become the platform separator on every OS, so parent
            // General\Files\Sounds\Alerts and name beep.mp3 give
            // BuildingFilePath/Media/Sounds/Alerts/beep.mp3 on Linux; the file moves only if it
            // exists and the target differs.
            string MedPath = newObjectPath.Replace("General\\Files\\Sounds", "Media\\Sounds").Replace('\\', System.IO.Path.DirectorySeparatorChar);
            string newpath = System.IO.Path.Combine(Host.BuildingFilePath, MedPath, Host.Name);
            if (Path != newpath && File.Exists(Path))
            {
                File.Move(Path, newpath);
                ((IMediaFile)this).UpdateMediaPath(Host.Id, newpath);
            }
        }
    }
}
