// Stand-in for Wpf_K2, the editor's graph control library: the members that the K2 panels use.
// K2Editor only lists the backend's node names; it is not the real graph editor.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Wpf_K2
{
    public enum K2NodeType : byte
    {
        KNT_Event,
        KNT_Comment,
        KNT_Enum,
        KNT_State,
        KNT_Container,
        KNT_Switch,
        KNT_Function
    }

    public enum K2UIConnectorType
    {
        KCT_Generic,
        KCT_UEvent,
        KCT_UComment,
        KCT_UEnum,
        KCT_UState,
        KCT_UContainer,
        KCT_USwitch,
        KCT_UFunction
    }

    public interface IK2BackendInterface
    {
        uint AllowMultipleConnectionsFrom(byte InUType);
        List<K2NewNodeOption> GetNewNodeOptions(string ClassName);
        bool NodeHasInputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type);
        bool NodeHasOutputOfType(K2NewNodeOption NodeOption, K2UIConnectorType Type);
        void CreateNewNode(K2NewNodeOption NodeOption, Point Location);
        void SetInputDefaultValue(string NodeName, string InputName, string NewValue);
        void OnSelectionChanged(List<string> NewSelectedNodes);
        K2UINodeGraph GetUIGraph();
    }

    public class K2NewNodeOption
    {
        public string mClassName;
        public string mNodeName;
        public string mCategoryName;

        public K2NewNodeOption(string InClassName, string InNodeName, string InCategoryName)
        {
            mClassName = InClassName;
            mNodeName = InNodeName;
            mCategoryName = InCategoryName;
        }
    }

    public class K2UIConnector
    {
        public string mName;
        public K2UIConnectorType mType;
    }

    public class K2UIInput : K2UIConnector
    {
    }

    public class K2UIOutput : K2UIConnector
    {
    }

    public class K2UINode
    {
        public string mName;
        public List<K2UIInput> mInputs = new List<K2UIInput>();
        public List<K2UIOutput> mOutputs = new List<K2UIOutput>();

        public K2UIInput GetInputFromName(string InName)
        {
            return mInputs.Find(Input => Input.mName == InName);
        }

        public K2UIOutput GetOutputFromName(string InName)
        {
            return mOutputs.Find(Output => Output.mName == InName);
        }
    }

    public class K2UINodeGraph
    {
        public List<K2UINode> AllNodes = new List<K2UINode>();
    }

    public class K2Editor : UserControl
    {
        private IK2BackendInterface Backend;

        public K2Editor(IK2BackendInterface InBackend)
        {
            Backend = InBackend;
        }

        public void UpdateGraph()
        {
            StackPanel NodeList = new StackPanel();
            foreach (K2UINode Node in Backend.GetUIGraph().AllNodes)
            {
                NodeList.Children.Add(new TextBlock { Text = Node.mName });
            }
            Content = NodeList;
        }
    }
}
