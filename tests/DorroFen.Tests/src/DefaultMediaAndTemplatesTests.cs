/*
 * Checks that the Media and Templates node objects fill an empty building folder from default
 * resources. It also checks that a second initialisation adds what is missing without overwriting
 * or rebuilding what exists. Each test builds its own root over a fresh temporary folder that the
 * constructor creates and Dispose deletes with all its contents, and xUnit makes a new instance
 * per test, so tests never share a folder.
 */
using System;
using System.IO;
using System.Linq;
using BOSCommon.Node.Common;
using DorroFen.MediaFile;
using DorroFen.Template;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>
    /// Media and Templates fill themselves from BOSDefault's resources on a new building.
    /// </summary>
    public sealed class DefaultMediaAndTemplatesTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps parallel or leftover runs out of each other's folder.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "dorrofen-test-" + Guid.NewGuid().ToString("N"));

        public DefaultMediaAndTemplatesTests()
        {
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        [Fact]
        public void NewMedia_UnpacksMediaFolders()
        {
            var media = new Media();
            NodeHost root = NodeHost.CreateRoot("Files", media, null, mFolder);
            root.InitTree();

            // Unpacks into the Media folder under mFolder, the path passed to CreateRoot.
            media.InitMedia();

            Assert.True(Directory.Exists(Path.Combine(mFolder, "Media", "Images")));
            Assert.True(Directory.Exists(Path.Combine(mFolder, "Media", "Sounds")));
            Assert.IsType<ImageFolder>(root.GetNode("Images", true).NodeObject);
            Assert.IsType<SoundFolder>(root.GetNode("Sounds", true).NodeObject);

            // The next init after a version change adds the missing default files and keeps the user's.
            string images = Path.Combine(mFolder, "Media", "Images");
            // One default file is removed and another overwritten with user content before the
            // second InitMedia.
            File.Delete(Path.Combine(images, "Clock.svg"));
            File.WriteAllText(Path.Combine(images, "Boolean.svg"), "<svg/>");
            media.InitMedia();
            Assert.True(File.Exists(Path.Combine(images, "Clock.svg")));
            Assert.Equal("<svg/>", File.ReadAllText(Path.Combine(images, "Boolean.svg")));
        }

        [Fact]
        public void NewTemplates_LoadsDefaultTemplates()
        {
            var templates = new Templates();
            NodeHost root = NodeHost.CreateRoot("Templates", templates, null, mFolder);
            root.InitTree();

            templates.InitTemplates();

            // Theme comes first, then Nodes with its Devices and Tasks folders.
            Assert.Equal(new[] { "Theme", "Nodes" }, root.GetChildren().Select(x => x.Name));
            Assert.IsType<ThemeControls>(root.GetChild(0).NodeObject);
            Assert.Equal(new[] { "Devices", "Tasks" }, root.GetChild(1).GetChildren().Select(x => x.Name));

            // The structure is kept on the next init, not loaded again.
            NodeHost theme = root.GetChild(0);
            templates.InitTemplates();
            // Assert.Same checks reference identity, so the Theme node must be the very object
            // from the first init.
            Assert.Same(theme, root.GetChild(0));
        }
    }
}
