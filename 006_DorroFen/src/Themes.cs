using System;
using System.Runtime.Serialization;
using BOSCommon.Client.Actions;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;

namespace DorroFen
{
    /// <summary>
    /// Serializable node representing theme panel. This node can be used to build user interface for KNX visualization solution based on HTML5.
    /// This node has standalone and client based behaviour.
    /// </summary>
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfo(DisplayName = "Themes", Icon = "Themes.svg", Info = "Contains visualization themes.", Catergory = "Themes", FolderNode = true,
        SystemNode = true)]
    public class Themes : NodeBase
    {


        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public Themes()
        {
        }

        /// <summary>
        /// Constructor for serializer.
        /// </summary>
        public Themes(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion Constructors


        /// <summary>
        /// Plays sound file on audio output on all client channels.
        /// </summary>
        /// <param name="sound">Sound file</param>
        [BOSCommon.Node.Attributes.NodeFunction(DisplayName = "Play Sound", Description = "Plays audio file on connected client devices.")]
        public void PlaySound(PlaySound sound)
        {
            // Every child is cast to IThemePanel; a child of any other type throws and stops
            // delivery to the remaining children.
            foreach (NodeHost child in Host.GetChildren())
            {
                ((IThemePanel)child.NodeObject).PlaySound(sound);
            }
        }

        /// <summary>
        /// Starts text to speech on all client channels.
        /// </summary>
        /// <param name="text">Text to speech on audio output.</param>
        [BOSCommon.Node.Attributes.NodeFunction(DisplayName = "Speak Text", Description = "Starts text to speech on connected client devices.")]
        public void SpeakText(CMString text)
        {
            // Same cast rule as PlaySound: all children must be IThemePanel, and the first failure
            // ends the loop.
            foreach (NodeHost child in Host.GetChildren())
            {
                ((IThemePanel)child.NodeObject).SpeakText(text);
            }
        }
    }
}
