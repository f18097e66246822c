// Stand-in for the engine's native types that the K2 panels use (wxWindow, UK2GraphBase, UAITree,
// UAICommandNodeBase): plain unmanaged structs allocated with Marshal, text as native UTF-16.
using System;
using System.Runtime.InteropServices;
using System.Windows;

public static unsafe class Native
{
    /** Allocates a zeroed native object, as the engine's object factory does. */
    public static T* New<T>() where T : unmanaged
    {
        T* Object = (T*)Marshal.AllocHGlobal(sizeof(T));
        *Object = default(T);
        return Object;
    }
}

public struct wxWindow
{
    public IntPtr Handle;
}

public struct UK2Connector
{
    public IntPtr Name;
    /** A K2NodeType value. */
    public byte Type;
}

public unsafe struct UK2NodeBase
{
    public IntPtr Name;
    public IntPtr ClassName;
    public Point Location;
    public UK2Connector* Inputs;
    public int NumInputs;
    public UK2Connector* Outputs;
    public int NumOutputs;
    public bool bIsCommandNode;

    public static void Init(UK2NodeBase* Node, string InClassName, string InName, Point InLocation)
    {
        Node->ClassName = Marshal.StringToHGlobalUni(InClassName);
        Node->Name = Marshal.StringToHGlobalUni(InName);
        Node->Location = InLocation;
    }
}

public unsafe struct UK2GraphBase
{
    public UK2NodeBase** Nodes;
    public int NumNodes;

    public static void AddNode(UK2GraphBase* Graph, UK2NodeBase* Node)
    {
        int Size = sizeof(UK2NodeBase*) * (Graph->NumNodes + 1);
        IntPtr Nodes = Graph->Nodes == null ? Marshal.AllocHGlobal(Size) : Marshal.ReAllocHGlobal((IntPtr)Graph->Nodes, (IntPtr)Size);
        Graph->Nodes = (UK2NodeBase**)Nodes;
        Graph->Nodes[Graph->NumNodes++] = Node;
    }
}

/** Is a graph: the graph comes first, so a UAITree* is a UK2GraphBase*. */
public unsafe struct UAITree
{
    public UK2GraphBase Graph;
    public UK2GraphBase* DecisionMakingContext;
}

/** Is a node: the node comes first, so a UAICommandNodeBase* is a UK2NodeBase*. */
public unsafe struct UAICommandNodeBase
{
    public UK2NodeBase Node;
    public UK2GraphBase* DecisionMakingContext;

    public static UAICommandNodeBase* New()
    {
        UAICommandNodeBase* CommandNode = Native.New<UAICommandNodeBase>();
        CommandNode->Node.bIsCommandNode = true;
        return CommandNode;
    }

    /** The node as a command node, or null when it is none. */
    public static UAICommandNodeBase* Cast(UK2NodeBase* Node)
    {
        return Node != null && Node->bIsCommandNode ? (UAICommandNodeBase*)Node : null;
    }
}
