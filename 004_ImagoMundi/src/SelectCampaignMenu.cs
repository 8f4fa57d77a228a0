/*
 * Lists the campaign folders found in one directory so the player can pick one to start or
 * continue. Activate stores the load callback, chooses the directory and title from the file type,
 * fills the list and shows the menu. Picking a row records its folder name. OK joins that name to
 * the listed directory and, if the folder exists, passes the path to the callback and hides the
 * menu.
 */
using Godot;
using System;
using System.IO;

namespace ImagoMundi;

public partial class SelectCampaignMenu : Control
{
    [Export] private Label LabelTitle { get; set; }
    [Export] private ItemList ItemList { get; set; }
    [Export] private Button ButtonOk { get; set; }
    [Export] private Button ButtonCancel { get; set; }

    public string TargetDirectory { get; private set; }
    public string SelectedCampaign { get; private set; }

    private Action<string> LoadAction { get; set; }

    public override void _Ready()
    {
        ItemList.ItemSelected += (idx) => ItemList_ItemSelected((int)idx);
        ButtonOk.ButtonUp += ButtonOk_ButtonUp;
        ButtonCancel.ButtonUp += ButtonCancel_ButtonUp;
        Hide();
    }

    /// <summary>
    /// Any other file type leaves the title and list as they were, but the menu is still shown with
    /// the new callback.
    /// </summary>
    public void Activate(UI.LoadFileTypes loadFileType, Action<string> loadAction)
    {
        LoadAction = loadAction;

        switch (loadFileType)
        {
            case UI.LoadFileTypes.NewGame:
                LabelTitle.Text = "Новая кампания";
                DisplayCampaigns(OmResources.GPaths.BakedMundos);
                break;
            case UI.LoadFileTypes.SavedGame:
                LabelTitle.Text = "Продолжить кампанию";
                DisplayCampaigns(OmResources.GPaths.Autosaves);
                break;
            default:
                break;
        }

        Show();
    }

    private void DisplayCampaigns(string dirPath)
    {
        // Find child folders 
        TargetDirectory = dirPath;
        var baseDir = new DirectoryInfo(dirPath);
        // GetDirectories throws if dirPath does not exist.
        var folders = baseDir.GetDirectories();
        ItemList.Clear();

        if (folders.Length == 0)
        {
            // With no folders the list stays empty and nothing gets selected.
            return;
        }

        for (int i = 0; i < folders.Length; i++)
        {
            ItemList.AddItem(folders[i].Name);
            ItemList.SetItemTooltipEnabled(i, false);
        }

        ItemList.Select(0);
        // Select does not emit ItemSelected, so the handler is called by hand; with folders "A"
        // and "B", SelectedCampaign becomes "A".
        ItemList_ItemSelected(0);
    }

    private void ItemList_ItemSelected(int idx)
    {
        SelectedCampaign = ItemList.GetItemText(idx);
    }

    private void ButtonOk_ButtonUp()
    {
        if (SelectedCampaign == null)
            return;

        var targetPath = Path.Combine(TargetDirectory, SelectedCampaign);

        // If the folder has been removed since listing, the menu stays open and nothing loads.
        if (Directory.Exists(targetPath))
        {
            LoadAction.Invoke(targetPath);
            Hide();
        }
    }

    private void ButtonCancel_ButtonUp()
    {
        Hide();
    }
}
