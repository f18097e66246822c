/*
 * Hosts a WPF K2 node-graph editor inside a native window and answers the editor's backend queries
 * for behaviour-tree graphs. A shared base keeps the editor control, its UI graph, a native graph
 * pointer and the interop window; it filters window messages, resizes and focuses that window, and
 * looks up nodes and connectors by name. Three panels build on it. The tree panel edits the tree
 * itself, the utility panel edits the decision-making context of whichever command node is set,
 * and the gather panel edits the tree's decision-making context. Each panel turns a chosen "new
 * node" option into a create call based on its category.
 */
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;

using Wpf_K2;

abstract partial class MK2PanelBase : IK2BackendInterface
{
    /// <summary>
    /// Win32 message, dialog-code and SetWindowPos flag values used by the message hook and Resize
    /// below.
    /// </summary>
    private const int WM_GETDLGCODE = 0x0087;
    private const int WM_GETOBJECT = 0x003D;
    private const int DLGC_WANTALLKEYS = 0x0004;
    private const uint SWP_NOMOVE = 0x0002;
    private const uint SWP_NOZORDER = 0x0004;

    /// <summary>
    /// Native resize entry point; Resize passes NOMOVE and NOZORDER, so the position and
    /// insert-after arguments are ignored.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    public K2Editor K2Control;
    public K2UINodeGraph UIGraph;
    /// <summary>
    /// Native graph the UI mirrors; the utility panel swaps it whenever its command node changes.
    /// </summary>
    public unsafe UK2GraphBase* NodeGraph;
    public HwndSource InteropWindow;
    public abstract uint AllowMultipleConnectionsFrom(byte InUType);
    
    public abstract List<K2NewNodeOption> GetNewNodeOptions(string ClassName);
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool NodeHasInputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type);
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool NodeHasOutputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type);
    public abstract void CreateNewNode(K2NewNodeOption NodeOption, Point Location);
    
    public abstract void SetInputDefaultValue(string NodeName, string InputName, string NewValue);
    
    public abstract void OnSelectionChanged(List<string> NewSelectedNodes);
    
    /// <summary>
    /// Hook for the interop window; it handles only two messages and leaves every other message
    /// unhandled with a zero result.
    /// </summary>
    public IntPtr MessageHookFunction(IntPtr HWnd, int Msg, IntPtr WParam, IntPtr LParam, ref bool OutHandled)
    {
        IntPtr Result = IntPtr.Zero;

        OutHandled = false;

        // Asking for all keys keeps arrows, tabs and Enter in the editor instead of letting the
        // host's dialog navigation take them.
        if (Msg == WM_GETDLGCODE)
        {
            OutHandled = true;
            Result = new IntPtr(DLGC_WANTALLKEYS);
        }
        else if (Msg == WM_GETOBJECT)
        {
            OutHandled = true;
            Result = IntPtr.Zero;
        }

        return Result;
    }
    
    public unsafe void Resize(int Width, int Height)
    {
        // No null check here, unlike SetFocus, so Resize needs InteropWindow to exist already.
        IntPtr hWnd = InteropWindow.Handle;

        // Resizes the UI window
        SetWindowPos(hWnd, IntPtr.Zero, 0, 0, Width, Height, SWP_NOMOVE | SWP_NOZORDER);
    }
    
    public void SetFocus()
    {
        // Checks that the interop window exists, but focus goes to the WPF editor control inside
        // it.
        if (InteropWindow != null)
        {
            K2Control.Focus();
        }
    }
    
    /// <summary>
    /// Linear scan that skips null entries and returns the first node whose name matches exactly,
    /// so with duplicate names the earliest wins; it returns null if no UI graph is set or nothing
    /// matches.
    /// </summary>
    public K2UINode FindMNodeFromName(string InName)
    {
        if (UIGraph != null)
        {
            for (int i = 0; i < UIGraph.AllNodes.Count; i++)
            {
                K2UINode TestNode = UIGraph.AllNodes[i];
                if (TestNode != null)
                {
                    if (TestNode.mName == InName)
                    {
                        return TestNode;
                    }
                }
            }
        }
        return null;
    }
    
    public K2UIOutput FindMOutputFromName(string NodeName, string OutputName)
    {
        // Returns null when the node is missing; only then is a node's own connector lookup
        // skipped.
        K2UINode Node = FindMNodeFromName(NodeName);
        if (Node == null) return null;
        return Node.GetOutputFromName(OutputName);
    }
    
    public K2UIInput FindMInputFromName(string NodeName, string InputName)
    {
        K2UINode Node = FindMNodeFromName(NodeName);
        if (Node == null) return null;
        return Node.GetInputFromName(InputName);
    }

    /// <summary>
    /// Maps a native node-type byte to its connector type, e.g. the KNT_Switch value gives
    /// KCT_USwitch; any byte outside the seven listed types falls back to KCT_Generic.
    /// </summary>
    public static K2UIConnectorType UNodeTypeToMNodeType(byte InUType)
    {
        switch (InUType)
        {
            case (byte)K2NodeType.KNT_Event:
                return K2UIConnectorType.KCT_UEvent;
            case (byte)K2NodeType.KNT_Comment:
                return K2UIConnectorType.KCT_UComment;
            case (byte)K2NodeType.KNT_Enum:
                return K2UIConnectorType.KCT_UEnum;
            case (byte)K2NodeType.KNT_State:
                return K2UIConnectorType.KCT_UState;
            case (byte)K2NodeType.KNT_Container:
                return K2UIConnectorType.KCT_UContainer;
            case (byte)K2NodeType.KNT_Switch:
                return K2UIConnectorType.KCT_USwitch;
            case (byte)K2NodeType.KNT_Function:
                return K2UIConnectorType.KCT_UFunction;
            default:
                return K2UIConnectorType.KCT_Generic;
        }
    }
    
    public virtual K2UINodeGraph GetUIGraph()
    {
        return UIGraph;
    }
}

partial class MK2AITreeUtilityPanel : MK2PanelBase
{
    public unsafe UAITree* Tree;
    public unsafe UAICommandNodeBase* CommandNode;
    
    /// <summary>
    /// Starts with no command node, so there is no graph until SetCommandNode is called.
    /// </summary>
    public unsafe MK2AITreeUtilityPanel(wxWindow *InHost, UAITree *InTree) : base(InHost, null)
    {
        Tree = InTree;
        CommandNode = null;
    }
    
    /// <summary>
    /// Returns 1 for every node type; the other panels do the same.
    /// </summary>
    public override uint AllowMultipleConnectionsFrom(byte InUType)
    {
        return 1;
    }
    
    /// <summary>
    /// NodeGraph has to be set before UpdateUINodeGraph runs so the UI graph is rebuilt from the
    /// new context, and only then is the editor told to refresh; passing null clears the graph.
    /// </summary>
    public virtual unsafe void SetCommandNode(UAICommandNodeBase* InNode)
    {
        CommandNode = InNode;
        if (InNode != null)
        {
            NodeGraph = CommandNode->DecisionMakingContext;
        }
        else NodeGraph = null;
        UpdateUINodeGraph();
        K2Control.UpdateGraph();
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool NodeHasInputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type) { return false; }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool NodeHasOutputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type) { return false; }

    /// <summary>
    /// Dereferences CommandNode straight away, so a command node must have been set first.
    /// </summary>
    public override unsafe void CreateNewNode(K2NewNodeOption NodeOption, Point Location)
    {
        if (CommandNode->DecisionMakingContext == null)
        {
            // Creates the decision-making context on first use so the node below has a graph to go
            // into.
            CreateDMC();
        }

        // "New Pure" and "New Function" options create nothing here; under "New Construct" only
        // "For Loop" and "If/Else" are handled.
        if (NodeOption.mCategoryName == "New Pure")
        {
        }
        else if (NodeOption.mCategoryName == "New Function")
        {
        }
        else if (NodeOption.mCategoryName == "New Construct")
        {
            // here we handle special nodes 
            if (NodeOption.mNodeName == "For Loop")
            {
                CreateNewForLoopNode(Location);
            }
            else if (NodeOption.mNodeName == "If/Else")
            {
                CreateNewIfElseNode(Location);
            }
        }
        else if (NodeOption.mCategoryName == "New Implement")
        {
            // The option's node name picks which function to implement.
            CreateNewImplementFuncNode(NodeOption.mNodeName, Location);
        }
    }
    
    public override void SetInputDefaultValue(string NodeName, string InputName, string NewValue)
    {
    }
    
    public override void OnSelectionChanged(List<string> NewSelectedNodes)
    {
    }
}

partial class MK2AITreeGatherPanel : MK2PanelBase
{
    public unsafe UAITree* Tree;

    /// <summary>
    /// Edits the tree's decision-making context directly, so the tree pointer is dereferenced while
    /// the base is being built.
    /// </summary>
    public unsafe MK2AITreeGatherPanel(wxWindow *InHost, UAITree *InTree) : base(InHost, InTree->DecisionMakingContext)
    {
        Tree = InTree;
    }

    public override uint AllowMultipleConnectionsFrom(byte InUType)
    {
        return 1;
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool NodeHasInputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type) 
    {
         return false;
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool NodeHasOutputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type)
    {
         return false;
    }

    public override void SetInputDefaultValue(string NodeName, string InputName, string NewValue)
    {
    }
    
    public override void OnSelectionChanged(List<string> NewSelectedNodes)
    {
    }
}

// This widget manages the K2 UI for the whole of the K2 BT, including command nodes
partial class MK2AITreePanel : MK2PanelBase
{
    public unsafe UAITree* Tree;
    public MK2AITreeUtilityPanel UtilityPanel;
    public MK2AITreeGatherPanel GatherPanel;
    
    /// <summary>
    /// The tree itself is passed to the base as its graph.
    /// </summary>
    public unsafe MK2AITreePanel(wxWindow *InHost, UAITree *InTree) : base(InHost, (UK2GraphBase*)InTree)
    {
        Tree = InTree;
    }
                    
    public override uint AllowMultipleConnectionsFrom(byte InUType)
    {
        return 1;
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool NodeHasInputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type) { return false; }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool NodeHasOutputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type) { return false; }
    
    /// <summary>
    /// Dispatches on category, passing class and node name; options in any other category are
    /// ignored.
    /// </summary>
    public override void CreateNewNode(K2NewNodeOption NodeOption, Point Location)
    {
        if (NodeOption.mCategoryName == "Root")
        {
            CreateNewRootNode(NodeOption.mClassName, NodeOption.mNodeName, Location);
        }
        else if (NodeOption.mCategoryName == "Command")
        {
            CreateNewCommandNode(NodeOption.mClassName, NodeOption.mNodeName, Location);
        }
        else if (NodeOption.mCategoryName == "Action")
        {
            CreateNewActionNode(NodeOption.mClassName, NodeOption.mNodeName, Location);
        }
    }
    
    public override void SetInputDefaultValue(string NodeName, string InputName, string NewValue)
    {
    }
}
