// Stand-in for Reloaded.Hooks.ReloadedHooks of the Reloaded.Hooks package, which NuGet does not
// serve here. Only the members that 025 EasyLAP calls. It writes no detour into native code: the
// hook it makes calls the original function at the given address, so every call passes through
// unchanged, and the hook function is kept but never entered.
using System.Runtime.InteropServices;
using Reloaded.Hooks.Definitions;

namespace Reloaded.Hooks
{
    public class ReloadedHooks
    {
        #region Methods
        public IHook<TFunction> CreateHook<TFunction>(TFunction function, IntPtr functionAddress)
        {
            return new Hook<TFunction>(function, functionAddress);
        }
        #endregion

        #region Classes
        private class Hook<TFunction> : IHook<TFunction>
        {
            private readonly TFunction _function;
            private readonly TFunction _originalFunction;

            public Hook(TFunction function, IntPtr functionAddress)
            {
                if (functionAddress == IntPtr.Zero)
                {
                    throw new ArgumentException("The function address is zero.", nameof(functionAddress));
                }

                this._function = function;
                this._originalFunction = (TFunction)(object)Marshal.GetDelegateForFunctionPointer(functionAddress, typeof(TFunction));
            }

            public TFunction OriginalFunction
            {
                get
                {
                    return this._originalFunction;
                }
            }

            public IHook<TFunction> Activate()
            {
                return this;
            }
        }
        #endregion
    }
}
