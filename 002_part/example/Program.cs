using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Wpf_K2;

/// <summary>
/// Does the native editor's part: a host window and an AI tree, the tree panel with its utility and
/// gather panels, and the edits a user makes in them. It needs WPF, so it runs on Windows only.
/// </summary>
static class Program
{
    [STAThread]
    static unsafe void Main()
    {
        Form HostForm = new Form();
        wxWindow* Host = Native.New<wxWindow>();
        Host->Handle = HostForm.Handle;
        UAITree* Tree = Native.New<UAITree>();

        MK2AITreePanel TreePanel = new MK2AITreePanel(Host, Tree);
        TreePanel.UtilityPanel = new MK2AITreeUtilityPanel(Host, Tree);
        TreePanel.GatherPanel = new MK2AITreeGatherPanel(Host, Tree);

        TreePanel.CreateNewNode(TreePanel.GetNewNodeOptions("Root").Find(Option => Option.mCategoryName == "Root"), new Point(0, 0));
        TreePanel.CreateNewNode(TreePanel.GetNewNodeOptions("Attack").Find(Option => Option.mCategoryName == "Command"), new Point(0, 100));
        TreePanel.OnSelectionChanged(new List<string> { "Attack" });

        MK2AITreeUtilityPanel UtilityPanel = TreePanel.UtilityPanel;
        UtilityPanel.CreateNewNode(UtilityPanel.GetNewNodeOptions("Attack").Find(Option => Option.mNodeName == "For Loop"), new Point(50, 50));

        foreach (MK2PanelBase Panel in new MK2PanelBase[] { TreePanel, UtilityPanel, TreePanel.GatherPanel })
        {
            Console.WriteLine(Panel.GetType().Name + ": " + string.Join(", ", Panel.GetUIGraph().AllNodes.ConvertAll(Node => Node.mName)));
        }
    }
}
