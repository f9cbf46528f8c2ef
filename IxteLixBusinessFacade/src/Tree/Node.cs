namespace IxteLix.BusinessFacade.Tree
{
    /// <summary>
    /// Tree控件属性节点类
    /// </summary>
    public  class Node
    {

        /// <summary>
        /// 树节点文本
        /// </summary>
        public string NodeText;
        /// <summary>
        /// 树节点ID
        /// </summary>
        public int NodeId;
        /// <summary>
        /// 树节点图片地址
        /// </summary>
        public string NodeImageUrl;
        /// <summary>
        /// 树节点图片2 地址
        /// </summary>
        public string NodeImageUrl2;
        /// <summary>
        /// 树节点链接地址
        /// </summary>
        public string NodeNavigate;
        /// <summary>
        /// 树节点链接参数串
        /// </summary>
        public string NodeNavigateParam;
        /// <summary>
        /// 树节点链接打开目标 (_blank 表示打开新窗口)
        /// </summary>
        public string NodeTarget;
        /// <summary>
        /// 树节点填充方式代理
        /// </summary>
        public string FillTreeDelegate;
        /// <summary>
        /// 树节点父节点 Id
        /// </summary>
        public int NodeParentId;
        /// <summary>
        /// 树节点中是否显示此节点（1显示，0不显示 ）
        /// </summary>
        public int IsShow;
        /// <summary>
        /// 树节点关联的用户自定义数据
        /// </summary>
        public string NodeData;
        /// <summary>
        /// 树节点关联的状态值
        /// </summary>
        public string NodeState;

        public Node()
        { 
        }
    }
}
