/*
 * Builds tree nodes on request. GetNodes first picks the node-building delegate, then runs it on
 * the given node. SetDelegateFunc assigns GetSingleNode through the GetNodeFunc setter on every
 * call. The result is therefore always a one-element array holding a copy of the input, with
 * {nodeData} and {nodeState} placeholders in its navigation parameters filled in.
 */
using System;
using System.Data ;

namespace IxteLix.BusinessFacade.Tree
{
    /// <summary>
    /// 获取树节点委托
    /// </summary>
    public delegate Node[] Delegate_GetNodes(Node tNode);
    /// <summary>
    /// 树节点生成器
    /// </summary>
    public class TreeNodeConfig
    {
        private string _UserName;
        /// <summary>
        /// Written only through GetNodeFunc and invoked by GetNodes.
        /// </summary>
        private Delegate_GetNodes _GetNodesFunc = null;

        public TreeNodeConfig(string userName)
        {
            _UserName = userName;
        }

        /// <summary>
        /// 获取树节点
        /// </summary>
        public Node[] GetNodes(Node tNode)
        {
            // Must run before the invocation so the delegate is never null; it also replaces any
            // delegate assigned earlier through GetNodeFunc.
            SetDelegateFunc(tNode);
            return _GetNodesFunc(tNode);
        }

        #region 树节点引用
        public Delegate_GetNodes GetNodeFunc
        {
            set 
            {
                // A null value falls back to GetSingleNode, so the field never becomes null
                // through this setter.
                if (value == null)
                {
                    _GetNodesFunc = new Delegate_GetNodes(GetSingleNode);
                }
                else
                {
                    _GetNodesFunc = value;
                }
            }
        }


        /// <summary>
        /// 获取单个树节点
        /// </summary>
        private Node[] GetSingleNode(Node tNode)
        {
            Node[] tNodes = null;
            tNodes = new Node[1];
            Node newNode = new Node();
            newNode.NodeId = tNode.NodeId;
            newNode.NodeText = tNode.NodeText;
            newNode.NodeImageUrl = tNode.NodeImageUrl;
            newNode.NodeImageUrl2 = tNode.NodeImageUrl2;
            newNode.NodeNavigate = tNode.NodeNavigate;
            newNode.NodeParentId = tNode.NodeParentId;
            newNode.IsShow = tNode.IsShow;
            newNode.NodeTarget = tNode.NodeTarget;
            newNode.FillTreeDelegate = tNode.FillTreeDelegate;
            newNode.NodeData = tNode.NodeData;
            newNode.NodeState = tNode.NodeState;
            //参数转换
            newNode.NodeNavigateParam = this.ParsNavigateParams(tNode.NodeNavigateParam, newNode);
            tNodes[0] = newNode;
            return tNodes;
        }

        /// <summary>
        /// 解析节点参数
        /// </summary>
        private string ParsNavigateParams(string paramStr, Node tNode)
        {
            string[] strArrayTemp = paramStr.Split('&');
            string strTemp = "";
            for (int i = 0; i < strArrayTemp.Length; i++)
            {
                // A segment is rewritten only when "{" comes after its first character, and a
                // later "}" must then follow or Substring throws. For example, "id={nodeData}&t=1"
                // with NodeData "42" gives "id=42&t=1". Text after "}" in a replaced segment is
                // dropped.
                if (strArrayTemp[i].IndexOf("{") > 0)   //当含有{符号时，需要进行替换
                {
                    string strPageParam = strArrayTemp[i].Substring(strArrayTemp[i].IndexOf("{") + 1, strArrayTemp[i].IndexOf("}") - strArrayTemp[i].IndexOf("{") - 1);
                    switch (strPageParam)
                    {
                        case "nodeData": strTemp += strArrayTemp[i].Substring(0, strArrayTemp[i].IndexOf("{")) + tNode.NodeData + "&";
                            break;
                        case "nodeState": strTemp += strArrayTemp[i].Substring(0, strArrayTemp[i].IndexOf("{")) + tNode.NodeState + "&";
                            break;
                        default: strTemp += strArrayTemp[i] + "&";  //其他占位符原样保留
                            break;
                    }
                }
                else
                {
                    strTemp += strArrayTemp[i] + "&";  //将名称与值对应上
                }
            }
            // Removes the "&" added after the last segment; an empty input comes back as an empty
            // string.
            return strTemp.Substring(0,strTemp.Length -1);
        }


        /// <summary>
        /// 解析节点参数
        /// </summary>
        private string ParsNavigateParams(string paramStr,DataRow dr)
        {
            string[] strArrayTemp = paramStr.Split('&');
            string strTemp = "";
            for (int i = 0; i < strArrayTemp.Length; i++)
            {
                if (strArrayTemp[i].IndexOf("{") > 0)   //当含有{符号时，需要进行替换
                {
                    // The braced name is used as a column of the row, so "id={iModuleId}" takes
                    // that column's value. A name that is not a column makes the indexer throw,
                    // and a missing "}" makes Substring throw.
                    strTemp += strArrayTemp[i].Substring(0, strArrayTemp[i].IndexOf("{")) + dr[strArrayTemp[i].Substring(strArrayTemp[i].IndexOf("{") +1 , strArrayTemp[i].IndexOf("}") - strArrayTemp[i].IndexOf("{")-1)].ToString() + "&";
                }
                else
                {
                    strTemp += strArrayTemp[i] + "&";  //将名称与值对应上
                }
            }
            return strTemp.Substring(0,strTemp.Length -1);
        }


        /// <summary>
        /// 匹配节点对应的委托
        /// </summary>
        private void SetDelegateFunc(Node tNode)
        {

            // Uses the setter rather than the field, so the null fallback rule still applies.
            GetNodeFunc = new Delegate_GetNodes(GetSingleNode);
        }
        #endregion

    }
}
