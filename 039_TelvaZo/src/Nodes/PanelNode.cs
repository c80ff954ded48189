/*
 * Defines a concrete visualization panel node that adds an optional Title and security settings to
 * PanelBase. ShownTitle prefers Title and falls back to Text. OnInit and Rename keep Title
 * following the host name while it is empty or equal to Text. HasUser decides access: Admin panels
 * admit only administrator-level user types, and other panels check the Users list.
 */
using System;
using BOSCommon;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;
using BOSCommon.Data;
using DorroFen.Helpers;

namespace TelvaZo.Nodes;

[Serializable]
[NodeInfo(DisplayName = "Panel", Icon = "PanelNode.svg", Info = "Visualization panel.", Controls = "TelvaZo.Controls.PanelLink, TelvaZo", Parents = "TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.MenuNode, TelvaZo", ConfigPanel = "Theme.Config.ThemeEditorWeb", Catergory = "Themes", NodeIcon = true)]
public class PanelNode : PanelBase
{
    private string title;
    private bool admin;
    private Addresses users;
    private bool hidden;
    private bool locked;

    public PanelNode()
    {
    }

    public PanelNode(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // Users starts as an empty Addresses object, so HasUser has a list to query.
        Users = new Addresses();
        Title = "";
    }

    protected override void OnInit()
    {
        base.OnInit();
        // An empty or whitespace-only Title is filled from the host name at initialisation.
        if (string.IsNullOrWhiteSpace(Title))
        {
            Title = base.Host.Name;
        }
    }

    [NodeSetting(Translate = true)]
    public string Title
    {
        get => title;
        set
        {
            title = value;
            // ShownTitle depends on Title, so its listeners are notified too.
            OnPropertyChanged(nameof(ShownTitle));
            OnPropertyChanged(nameof(Title));
        }
    }

    protected override string ShownTitle
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(Title))
            {
                return Title;
            }

            return Text;
        }
    }

    public override void Rename()
    {
        // Runs before base.Rename updates Text, so it compares against the old name. For example,
        // with Text "Hall" and Title "Hall", renaming to "Lobby" sets both to "Lobby", while a
        // Title of "Main Hall" is kept.
        if (string.IsNullOrWhiteSpace(Title) || Title == Text)
        {
            Title = base.Host.Name;
        }

        base.Rename();
    }

    [NodeSetting(DisplayName = "Admin", Category = "\tSecurity", Description = "Admin panel in not shown in menus for User and Guest profiles.")]
    public bool Admin
    {
        get => admin;
        set
        {
            admin = value;
            OnPropertyChanged(nameof(Admin));
        }
    }

    /// <summary>
    /// Shown only while Admin is false, matching HasUser, which ignores Users for Admin panels.
    /// </summary>
    [NodeSetting(DisplayName = "Users", Category = "\tSecurity", Description = "Allowed users.", Editor = "General.Config.Messages.RecipientsTypeEditor", FilterPropertyName = "Admin", FilterPropertyValue = false)]
    public Addresses Users
    {
        get => users;
        set
        {
            users = value;
            OnPropertyChanged(nameof(Users));
        }
    }

    [NodeSetting(DisplayName = "Hidden", Category = "\tSecurity", Description = "Hidden panel is not shown in menus and can only be accessed by panel link.")]
    public bool Hidden
    {
        get => hidden;
        set
        {
            hidden = value;
            OnPropertyChanged(nameof(Hidden));
        }
    }

    [NodeSetting(DisplayName = "Locked", Category = "\tSecurity", Description = "Locked panel can be accessed by entering a PIN (defined on the main theme panel).")]
    public bool Locked
    {
        get => locked;
        set
        {
            locked = value;
            OnPropertyChanged(nameof(Locked));
        }
    }

    public bool HasUser(string userPath, UserType userType)
    {
        if (Admin)
        {
            // For Admin panels, only Administrator and SuperUser pass, regardless of userPath or
            // the Users list.
            return userType == UserType.Administrator || userType == UserType.SuperUser;
        }

        return Users.HasUser(userPath);
    }
}
