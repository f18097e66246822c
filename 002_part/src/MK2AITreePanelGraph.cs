using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;

using Wpf_K2;

abstract partial class MK2PanelBase
{
    private const int WS_CHILD = 0x40000000;
    private const int WS_VISIBLE = 0x10000000;

    /// <summary>
    /// Shows K2Control, with this panel as its backend, in a child window of the host's window, and
    /// builds the UI graph of InGraph.
    /// </summary>
    public unsafe MK2PanelBase(wxWindow* InHost, UK2GraphBase* InGraph)
    {
        NodeGraph = InGraph;
        K2Control = new K2Editor(this);

        HwndSourceParameters Parameters = new HwndSourceParameters("K2Panel");
        Parameters.ParentWindow = InHost->Handle;
        Parameters.WindowStyle = WS_CHILD | WS_VISIBLE;
        Parameters.HwndSourceHook = MessageHookFunction;
        InteropWindow = new HwndSource(Parameters);
        InteropWindow.RootVisual = K2Control;

        UpdateUINodeGraph();
        K2Control.UpdateGraph();
    }

    /// <summary>
    /// Rebuilds UIGraph from NodeGraph's nodes; without a NodeGraph the UI graph is empty.
    /// </summary>
    public unsafe void UpdateUINodeGraph()
    {
        UIGraph = new K2UINodeGraph();
        if (NodeGraph == null)
        {
            return;
        }
        for (int i = 0; i < NodeGraph->NumNodes; i++)
        {
            UK2NodeBase* Node = NodeGraph->Nodes[i];
            K2UINode UINode = new K2UINode();
            UINode.mName = Marshal.PtrToStringUni(Node->Name);
            UINode.mInputs = MakeUIConnectors<K2UIInput>(Node->Inputs, Node->NumInputs);
            UINode.mOutputs = MakeUIConnectors<K2UIOutput>(Node->Outputs, Node->NumOutputs);
            UIGraph.AllNodes.Add(UINode);
        }
    }

    private static unsafe List<T> MakeUIConnectors<T>(UK2Connector* InConnectors, int InCount) where T : K2UIConnector, new()
    {
        List<T> Connectors = new List<T>();
        for (int i = 0; i < InCount; i++)
        {
            T Connector = new T();
            Connector.mName = Marshal.PtrToStringUni(InConnectors[i].Name);
            Connector.mType = UNodeTypeToMNodeType(InConnectors[i].Type);
            Connectors.Add(Connector);
        }
        return Connectors;
    }

    /// <summary>
    /// Names the new node, adds it to NodeGraph, then rebuilds the UI graph and redraws it.
    /// </summary>
    protected unsafe void AddNewNode(UK2NodeBase* InNode, string ClassName, string NodeName, Point Location)
    {
        UK2NodeBase.Init(InNode, ClassName, NodeName, Location);
        UK2GraphBase.AddNode(NodeGraph, InNode);
        UpdateUINodeGraph();
        K2Control.UpdateGraph();
    }
}

partial class MK2AITreeUtilityPanel
{
    /// <summary>
    /// Gives CommandNode a new, empty decision-making context and makes it this panel's graph.
    /// </summary>
    public unsafe void CreateDMC()
    {
        CommandNode->DecisionMakingContext = Native.New<UK2GraphBase>();
        NodeGraph = CommandNode->DecisionMakingContext;
    }

    public unsafe void CreateNewForLoopNode(Point Location)
    {
        AddNewNode(Native.New<UK2NodeBase>(), "For Loop", "For Loop", Location);
    }

    public unsafe void CreateNewIfElseNode(Point Location)
    {
        AddNewNode(Native.New<UK2NodeBase>(), "If/Else", "If/Else", Location);
    }

    public unsafe void CreateNewImplementFuncNode(string FuncName, Point Location)
    {
        AddNewNode(Native.New<UK2NodeBase>(), "New Implement", FuncName, Location);
    }

    /// <summary>
    /// The constructs that CreateNewNode makes, and an implementation of the named function.
    /// </summary>
    public override List<K2NewNodeOption> GetNewNodeOptions(string ClassName)
    {
        List<K2NewNodeOption> Options = new List<K2NewNodeOption>();
        Options.Add(new K2NewNodeOption(ClassName, "For Loop", "New Construct"));
        Options.Add(new K2NewNodeOption(ClassName, "If/Else", "New Construct"));
        Options.Add(new K2NewNodeOption(ClassName, ClassName, "New Implement"));
        return Options;
    }
}

partial class MK2AITreeGatherPanel
{
    public override List<K2NewNodeOption> GetNewNodeOptions(string ClassName)
    {
        return new List<K2NewNodeOption>();
    }

    public override void CreateNewNode(K2NewNodeOption NodeOption, Point Location)
    {
    }
}

partial class MK2AITreePanel
{
    public unsafe void CreateNewRootNode(string ClassName, string NodeName, Point Location)
    {
        AddNewNode(Native.New<UK2NodeBase>(), ClassName, NodeName, Location);
    }

    public unsafe void CreateNewCommandNode(string ClassName, string NodeName, Point Location)
    {
        AddNewNode((UK2NodeBase*)UAICommandNodeBase.New(), ClassName, NodeName, Location);
    }

    public unsafe void CreateNewActionNode(string ClassName, string NodeName, Point Location)
    {
        AddNewNode(Native.New<UK2NodeBase>(), ClassName, NodeName, Location);
    }

    /// <summary>
    /// A node of the given class in each category that CreateNewNode acts on.
    /// </summary>
    public override List<K2NewNodeOption> GetNewNodeOptions(string ClassName)
    {
        List<K2NewNodeOption> Options = new List<K2NewNodeOption>();
        foreach (string CategoryName in new string[] { "Root", "Command", "Action" })
        {
            Options.Add(new K2NewNodeOption(ClassName, ClassName, CategoryName));
        }
        return Options;
    }

    /// <summary>
    /// Shows the one selected node's decision-making context in UtilityPanel when it is a command
    /// node; any other selection shows none.
    /// </summary>
    public override unsafe void OnSelectionChanged(List<string> NewSelectedNodes)
    {
        UAICommandNodeBase* SelectedCommandNode = null;
        if (NewSelectedNodes.Count == 1)
        {
            for (int i = 0; i < NodeGraph->NumNodes; i++)
            {
                if (Marshal.PtrToStringUni(NodeGraph->Nodes[i]->Name) == NewSelectedNodes[0])
                {
                    SelectedCommandNode = UAICommandNodeBase.Cast(NodeGraph->Nodes[i]);
                    break;
                }
            }
        }
        UtilityPanel.SetCommandNode(SelectedCommandNode);
    }
}
