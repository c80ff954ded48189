/*
 * Runs a full server to check that image and sound files added as nodes are written under the
 * building's Media folder, are listed for clients with a web path, and are read back byte for byte
 * after a restart. It also checks that node templates under General\Templates answer GetTemplates
 * for a given type.
 */
using System.IO;
using System.Linq;
using BOSCommon.Node.Common;
using DorroFen.MediaFile;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>General\Files and General\Templates in the started server.</summary>
    public class MediaTests
    {
        [Fact]
        public void MediaFiles_StoredAndReadBack()
        {
            // Short contents that are compared byte for byte after the restart.
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
            byte[] wav = { 0x52, 0x49, 0x46, 0x46, 4, 5, 6 };
            using (var server = new RunningServer())
            {
                NodeHost images = server.Root.ImagesHost;
                NodeHost sounds = server.Root.GetNode(@"General\Files\Sounds");
                ((ImageFile)images.AddSubnode("door.png", new ImageFile()).NodeObject).SetDataFile(new MemoryStream(png));
                ((SoundFile)sounds.AddSubnode("bell.wav", new SoundFile()).NodeObject).SetDataFile(new MemoryStream(wav));

                // On disk under the building's Media folder, and listed for the clients.
                Assert.True(File.Exists(Path.Combine(server.Root.BuildingFilePath, "Media", "Images", "door.png")));
                // GetImages takes a folder path and returns the list for clients. Each web path
                // there is relative to the building folder and uses forward slashes.
                var listed = (ImageData)server.Root.GetNode(@"General\Files").CallFunction("GetImages", images.Path);
                Assert.Contains(listed.Images, image => image.WebPath == "Media/Images/door.png");

                // The restart shows that files and nodes survive, which is why the hosts are
                // looked up again below instead of being reused.
                server.Restart();

                var image = (ImageFile)server.Root.ImagesHost.GetNode("door.png", true).NodeObject;
                var sound = (SoundFile)server.Root.GetNode(@"General\Files\Sounds\bell.wav").NodeObject;
                Assert.Equal(png, ((MemoryStream)image.GetDataFile()).ToArray());
                Assert.Equal(wav, ((MemoryStream)sound.GetDataFile()).ToArray());
            }
        }

        [Fact]
        public void NodeTemplates_FollowTheNodeTypesOnOffer()
        {
            using (var server = new RunningServer())
            {
                // Unpacked from BOSDefault's Templates.ccexport at the first start, then mirrored from NamespaceBrowser.
                NodeHost devices = server.Root.GetNode(@"General\Templates\Nodes\Devices");
                // GetTemplates returns the Devices node itself, checked by reference.
                Assert.Same(devices, devices.CallFunction("GetTemplates", "DorroFen.Devices, DorroFen"));
                // Its children carry a Type setting with the assembly-qualified node type, and the
                // devices folder type must be among them.
                Assert.Contains(devices.GetChildren(), x => (string)x.GetSetting("Type") == "DorroFen.DevicesFolder, DorroFen");
            }
        }
    }
}
