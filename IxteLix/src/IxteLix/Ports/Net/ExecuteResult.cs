namespace IxteLix.Ports.Net
{
    /// <summary>
    /// 执行结果
    /// </summary>
    public class ExecuteResult
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public int iResult;
        /// <summary>
        /// 操作状态
        /// </summary>
        public int iState;
        /// <summary>
        /// 错误
        /// </summary>
        public static int ERError = 0;
        /// <summary>
        /// 成功
        /// </summary>
        public static int ERSucce = 1;
        /// <summary>
        /// 失败
        /// </summary>
        public static int ERFail = 2;
        /// <summary>
        /// 其他错误
        /// </summary>
        public static int EROther = 9;
    }
}
