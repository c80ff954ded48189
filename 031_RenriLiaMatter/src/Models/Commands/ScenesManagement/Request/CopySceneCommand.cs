/*
 * Request model for copying a scene from one group and scene identifier pair to another, under a
 * copy mode bitmap.
 */
using RenriLia.Matter.Models.Bitmaps.ScenesManagement;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class CopySceneCommand
    {
        /// <summary>
        /// Arguments go in from-then-to order: the source group and scene first, then the target
        /// group and scene.
        /// </summary>
        public CopySceneCommand(CopyModeBitmap mode, ushort groupIdentifierFrom, byte sceneIdentifierFrom, ushort groupIdentifierTo, byte sceneIdentifierTo)
        {
            Mode = mode;
            GroupIdentifierFrom = groupIdentifierFrom;
            SceneIdentifierFrom = sceneIdentifierFrom;
            GroupIdentifierTo = groupIdentifierTo;
            SceneIdentifierTo = sceneIdentifierTo;
        }
        public CopyModeBitmap Mode { get; set; }
        public ushort GroupIdentifierFrom { get; set; }
        public byte SceneIdentifierFrom { get; set; }
        public ushort GroupIdentifierTo { get; set; }
        public byte SceneIdentifierTo { get; set; }
    }
}
