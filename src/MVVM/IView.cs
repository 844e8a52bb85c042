namespace JALLATIX.EIVS.CoreService.MVVM
{
    /// <summary>
    /// View side of the MVVM pair; the view model calls back into it on closing and activation.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// view model closing handler
        /// </summary>
        /// <param name="dialogResult"></param>
        void ViewModelClosingHandler(bool? dialogResult);

        /// <summary>
        /// view model activating handler
        /// </summary>
        void ViewModelActivatingHandler();

        /// <summary>
        /// register message handler
        /// </summary>
        void RegisterMsgHandler();

        /// <summary>
        /// unregister message handler
        /// </summary>
        void UnregisterMsgHandler();

        /// <summary>
        /// View Data Context
        /// </summary>
        object DataContext { get; set; }
    }
}
