using System;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;


using System.Runtime.InteropServices;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    // our own exception
    [Serializable]
    public class HeliosEngineDllWrapperException : System.ApplicationException
    {
        public DateTime ErrorTimeStamp { get; set; }
        public string CauseOfError { get; set; }
        private string messageDetails = string.Empty;
        public HeliosEngineDllWrapperException()
        { }

        public HeliosEngineDllWrapperException(string message)
            : base(message)
        {
            messageDetails = message;
        }

        public HeliosEngineDllWrapperException(string message, System.Exception inner)
            : base(message, inner)
        {
            messageDetails = message;
        }

        protected HeliosEngineDllWrapperException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// This overload does not pass message to the base class, so only the Message override
        /// shows it.
        /// </summary>
        public HeliosEngineDllWrapperException(string message, string cause, DateTime time)
        {
            messageDetails = message;
            CauseOfError = cause;
            ErrorTimeStamp = time;
        }

        public override string Message
        {
            get { return string.Format("HeliosEngineDllWrapperException: {0}", messageDetails); }
        }

    }


    // Our own wrapper for the HeliosEngine DLL
    // This is not a 100% wrapper, but it covers our current scope.
    // Because the objects will be used in a server/client environment, we need to instantiate them out of the
    // UI-thread ! Therefore, we cannot make Async-calls or create events and handlers.

    public class HeliosEngineDllWrapper_gen1
    {
        // needed for our C-Destructor-Emulation
        public static HeliosEngineDllWrapper_gen1 currentInstance = null;
        private bool hasFinalized = false;

        //Sets verbose to ON
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setVerboseMode([MarshalAs(UnmanagedType.I4)] int v);

        //Returns last standard output from executeStr.
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void getLastAnswerWithExtPointers(StringBuilder pToAnswer, int* pReturnedSize);

        //Executes one or more commands given by a string
        //Commands are divided by a space character.
        // so use Int32 for integer return values and no bool!
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern Int32 executeStr(StringBuilder command_line);

        //Returns firmware program meta information of the image file given by pathToHeliosFile  ( Mostly used for diagnostic and debugging finalzation )
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void getImageInfos(StringBuilder pathToHeliosFile, StringBuilder imageInfos);


        // for progress callback
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setProgressCallback(HeliosProgressCallback callback, UIntPtr pObj);

        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void getUpdateSteps(StringBuilder imageName, UInt32[] pProgressSteps, UInt32 maxNumSteps, UInt32* pNumSteps);

        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void getProgressStepDetails(UInt32 progressState, StringBuilder pToAnswer, UInt32 bufferSize, UInt32* pReturnedSize);

        // Constructor
        public HeliosEngineDllWrapper_gen1()
        {   }

        // Destructor
        ~HeliosEngineDllWrapper_gen1()
        {
            // The first finalization stores this instance in currentInstance and re-registers it,
            // so it survives one collection. The second finalization does nothing.
            if (hasFinalized == false) //Do not re-finalize.
            {
                currentInstance = this;
                hasFinalized = true;
                GC.ReRegisterForFinalize(this);    //Otherwise this instance will be destroyed...
            }
        }
    }

    /// <summary>
    /// Identical to gen1, including the resurrection in the finalizer and the static instance slot.
    /// </summary>
    public class HeliosEngineDllWrapper_gen2
    {
        // needed for our C-Destructor-Emulation
        public static HeliosEngineDllWrapper_gen2 currentInstance = null;
        private bool hasFinalized = false;

        //Sets verbose to ON
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setVerboseMode([MarshalAs(UnmanagedType.I4)] int v);

        //Returns last standard output from executeStr.
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void getLastAnswerWithExtPointers(StringBuilder pToAnswer, int* pReturnedSize);

        //Executes one or more commands given by a string
        //Commands are divided by a space character.
        // so use Int32 for integer return values and no bool!
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern Int32 executeStr(StringBuilder command_line);

        //Returns firmware program meta information of the image file given by pathToHeliosFile  ( Mostly used for diagnostic and debugging finalzation )
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void getImageInfos(StringBuilder pathToHeliosFile, StringBuilder imageInfos);


        // for progress callback
        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setProgressCallback(HeliosProgressCallback callback, UIntPtr pObj);

        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void getUpdateSteps(StringBuilder imageName, UInt32[] pProgressSteps, UInt32 maxNumSteps, UInt32* pNumSteps);

        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void getProgressStepDetails(UInt32 progressState, StringBuilder pToAnswer, UInt32 bufferSize, UInt32* pReturnedSize);

        // Constructor
        public HeliosEngineDllWrapper_gen2()
        {   }

        // Destructor
        ~HeliosEngineDllWrapper_gen2()
        {
            if (hasFinalized == false) //Do not re-finalize.
            {
                currentInstance = this;
                hasFinalized = true;
                GC.ReRegisterForFinalize(this);    //Otherwise this instance will be destroyed...
            }
        }
    }
}
