/*
 * Drives the native module's load and unload from managed code. Message slots hold a GCHandle to a
 * string set before each stage, so a failure reports the stage that was running. yyq counts loads,
 * and whichever exit or failed-load path brings it to zero runs aovd after the app exit callback.
 * A reference-counted object from aovu must exist before the 32-entry exit lists are allocated.
 */
using f = Module1;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Reads the 64-bit handle value stored at the slot, frees that GCHandle and zeroes the slot so
    /// no stale handle remains; a zero slot makes the GCHandle cast throw.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeGcHandleFromVb(NativeHandleSlot* a)
    {
        IntPtr target = new IntPtr(*(long*)a);
        GCHandle gcHandle = (GCHandle)target;
        gcHandle.Free();
        *(long*)a = 0L;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeGcHandleFromVc(NativeHandleSlotRef* a)
    {
        IntPtr target = new IntPtr(*(long*)a);
        GCHandle gcHandle = (GCHandle)target;
        gcHandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Allocates a normal handle with a null target, writes its value into the slot's first 8 bytes
    /// and returns the same pointer.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static NativeHandleSlotRef* AllocGcHandleForVc(NativeHandleSlotRef* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)value;
        return a;
    }

    /// <summary>
    /// Both token kinds are released through the one Token-based call by casting the pointer to the
    /// base Token type.
    /// </summary>
    internal unsafe static void ReleaseGuestToken(Spark.Protocol.Common.GuestToken* a)
    {
        apjy((Spark.Protocol.Common.Token*)a);
    }

    internal unsafe static void ReleaseSuperUserToken(Spark.Protocol.Common.SuperUserToken* a)
    {
        apjy((Spark.Protocol.Common.Token*)a);
    }

    /// <summary>
    /// The resulting exception carries both the exception that failed the load and the one raised
    /// while cleaning up after it.
    /// </summary>
    internal static void ThrowHandlerFailure(Exception innerException, Exception nestedException)
    {
        throw new f.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadFailure(string errorMessage)
    {
        throw new f.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadFailureWithInner(string errorMessage, Exception innerException)
    {
        throw new f.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUninitializer(EventHandler handler)
    {
        f.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    [SecuritySafeCritical]
    internal unsafe static int ExitCallbackNoOp(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// AppExitCleanup clears yyp and yyv and can reset the startup state, so after it runs this
    /// check can return true again.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CanRunNativeStartup()
    {
        return ((aoui() && !yyp) || (aouj() && !yyv && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)) ? true : false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetNativeFlag()
    {
        return yyn;
    }

    /// <summary>
    /// Each resetter returns one shared field to its start value; OnProcessExit acts only while
    /// RegistrationCount is non-zero and ExitStateCounter is 0, so clearing these decides whether
    /// it runs again.
    /// </summary>
    internal static void ResetRegistrationCount()
    {
        RegistrationCount = 0;
    }

    internal static void ResetExitFlag()
    {
        ExitStateCounter = 0;
    }

    internal static void ClearUnloadPending()
    {
        IsShutdownPending = false;
    }

    internal static void ResetDefaultDomainProgress()
    {
        DefaultDomainProgress = f.Progress.NotStarted;
    }

    internal static void ResetInitProgress()
    {
        InitProgress = f.Progress.NotStarted;
    }

    internal static void ResetUnloadProgress()
    {
        QuaternaryProgress = f.Progress.NotStarted;
    }

    internal static void ResetShutdownProgress()
    {
        SecondaryProgress = f.Progress.NotStarted;
    }

    /// <summary>
    /// The message is set before aoum runs so that, if it throws, the slot already names this stage
    /// for the failure report.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void FailDefaultAppDomainInit(f.LanguageSupport* a)
    {
        SetNativeMessage((NativeMessageSlot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        aoum();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void RegisterUnloadEventsOrFail(f.LanguageSupport* a)
    {
        SetNativeMessage((NativeMessageSlot*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(OnProcessExit);
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Only when yys is set does it call _cexit, return native startup to uninitialized and clear
    /// yys; yyp and yyv are cleared in every case.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int AppExitCleanup(void* cookie)
    {
        _exit_callback();
        yyp = false;
        if (yys)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            yys = false;
        }
        yyv = false;
        return 0;
    }

    /// <summary>
    /// Acts at most once per armed state: Interlocked.Exchange sets ExitStateCounter to 1 and only
    /// the caller that saw 0 continues. If yyq is 1 here the decrement gives 0 and aovd runs after
    /// the callback; if it is 2, aovd is skipped.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    [SecurityCritical]
    internal static void OnProcessExit(object A_0, EventArgs A_1)
    {
        if (RegistrationCount != 0 && Interlocked.Exchange(ref ExitStateCounter, 1) == 0)
        {
            bool isLast = Interlocked.Decrement(ref yyq) == 0;
            RunAppExitCallback();
            if (isLast)
            {
                aovd();
            }
        }
    }

    /// <summary>
    /// Undoes the load count taken in InitializeNativeModule with the same decrement-then-callback
    /// sequence as OnProcessExit but without its once-only guard; an exception here becomes a
    /// handler failure carrying both exceptions.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void HandleCleanupFailure(f.LanguageSupport* a, Exception innerException)
    {
        try
        {
            bool isLast = Interlocked.Decrement(ref yyq) == 0;
            RunAppExitCallback();
            if (isLast)
            {
                aovd();
            }
        }
        catch (Exception exception)
        {
            ThrowHandlerFailure(innerException, exception);
        }
    }

    [SecurityCritical]
    internal unsafe static f.LanguageSupport* AllocateNativeHandle(f.LanguageSupport* a)
    {
        AllocateMessageHandle((NativeMessageSlot*)a);
        return a;
    }

    [SecurityCritical]
    internal unsafe static void FreeNativeHandle(f.LanguageSupport* a)
    {
        FreeMessageHandle((NativeMessageSlot*)a);
    }

    /// <summary>
    /// Sets the generic failure message, counts this load in yyq, then runs aova; on any exception
    /// the count is undone if taken, and a ModuleLoadException is thrown with whatever text the
    /// slot holds at that point.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal unsafe static void InitializeNativeModule(f.LanguageSupport* a)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetNativeMessage((NativeMessageSlot*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag sit in a finally block, which a thread abort cannot
            // interrupt, so yyq is never raised without the flag recording it.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref yyq);
                flag = true;
            }
            aova(a);
        }
        catch (Exception exception)
        {
            if (flag)
            {
                HandleCleanupFailure(a, exception);
            }
            ThrowModuleLoadFailureWithInner(GetNativeMessage((NativeMessageSlot*)a), exception);
        }
    }

    /// <summary>
    /// Reads the string target of the handle in the slot; the slot must hold a handle from
    /// AllocateMessageHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string GetNativeMessage(NativeMessageSlot* a)
    {
        IntPtr target = new IntPtr(*(long*)a);
        GCHandle gcHandle = (GCHandle)target;
        return (string)gcHandle.Target;
    }

    /// <summary>
    /// Replaces the handle's target in place; the slot value stays the same.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static NativeMessageSlot* SetNativeMessage(NativeMessageSlot* a, string t)
    {
        IntPtr target = new IntPtr(*(long*)a);
        GCHandle gcHandle = (GCHandle)target;
        gcHandle.Target = t;
        return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeMessageHandle(NativeMessageSlot* a)
    {
        IntPtr target = new IntPtr(*(long*)a);
        GCHandle gcHandle = (GCHandle)target;
        gcHandle.Free();
        *(long*)a = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static NativeMessageSlot* AllocateMessageHandle(NativeMessageSlot* a)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)value;
        return a;
    }

    internal unsafe static void RegisterAtExitCallback()
    {
        _atexit_m(&aovo);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ValueType GetStoredValue()
    {
        if (ExitListHandle != null)
        {
            IntPtr target = new IntPtr(ExitListHandle);
            return GCHandle.FromIntPtr(target);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void StoreValue(object value)
    {
        ExitListHandle = null;
        aovt(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasStoredValue()
    {
        return aovu() != null;
    }

    /// <summary>
    /// ExitListIndex is a reference count: the first call, finding nothing stored, stores a new
    /// object and restarts the count at 0, and every call then adds 1, so two calls leave it at 2.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void AcquireStoredSlot()
    {
        if (!HasStoredValue())
        {
            StoreValue(new object());
            ExitListIndex = 0;
        }
        ExitListIndex = ExitListIndex + 1;
    }

    /// <summary>
    /// Calls aovv when the count reaches 0, so each acquire needs exactly one release.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseStoredSlot()
    {
        ExitListIndex = ExitListIndex + -1;
        if (ExitListIndex == 0)
        {
            aovv();
        }
    }

    /// <summary>
    /// Monitor.Enter throws on a null object, which is why the Try variants check HasStoredValue
    /// first.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnterStoredLock()
    {
        Monitor.Enter(aovu());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitStoredLock()
    {
        Monitor.Exit(aovu());
    }

    /// <summary>
    /// A true result means the lock is held and must be left with ExitStoredLock or
    /// TryExitStoredLock.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterStoredLock()
    {
        bool result = false;
        if (HasStoredValue())
        {
            EnterStoredLock();
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitStoredLock()
    {
        bool result = false;
        if (HasStoredValue())
        {
            ExitStoredLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Adds a reference and reports whether the shared object exists; each call must be matched by
    /// EndStoredScope.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BeginStoredScope()
    {
        AcquireStoredSlot();
        return HasStoredValue();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EndStoredScope()
    {
        ReleaseStoredSlot();
    }

    /// <summary>
    /// Allocates 256 bytes, room for 32 eight-byte function pointers, and stores the encoded start
    /// in both yzk and yzo so the list begins empty; returns 1 only when BeginStoredScope succeeds,
    /// else 0 with nothing allocated.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        if (BeginStoredScope() == flag)
        {
            IntPtr value = Marshal.AllocHGlobal(256);
            yzk = (delegate*<void>*)EncodePointer(value.ToPointer());
            yzo = yzk;
            yzl = 32ul;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup for the app-domain exit list, but it returns 1 even when nothing was allocated.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static int _initatexit_app_domain()
    {
        bool flag = true;
        if (BeginStoredScope() == flag)
        {
            IntPtr value = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(value.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(f.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer value as a metadata method token, keeping its low 32 bits, resolves it
    /// within this module and returns the method's native entry point.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetThisModuleHandle();
        RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
        IntPtr functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

}
