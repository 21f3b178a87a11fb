// Stand-in for Reloaded.Hooks.Definitions.IHook<T> of the Reloaded.Hooks package, which NuGet does
// not serve here. Only the members that 025 EasyLAP calls.
namespace Reloaded.Hooks.Definitions
{
    public interface IHook<TFunction>
    {
        #region Properties
        /// <summary>
        /// Calls the function as it was before the hook.
        /// </summary>
        TFunction OriginalFunction { get; }
        #endregion

        #region Methods
        IHook<TFunction> Activate();
        #endregion
    }
}
