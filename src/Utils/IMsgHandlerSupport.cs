namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// support xml message handler
    /// </summary>
    public interface IMsgHandlerSupport
    {
        /// <summary>
        /// add handler
        /// </summary>
        /// <param name="handler"></param>
        void AddEventHandler(object handler);
        
        /// <summary>
        /// HandlerManager
        /// </summary>
        XmlMsgHandlerManager HandlerManager { get; }
    }
}
