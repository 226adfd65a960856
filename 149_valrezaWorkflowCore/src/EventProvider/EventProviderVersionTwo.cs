extern alias Eventing;
using System;
using System.Runtime.InteropServices;
using Eventing::System.Diagnostics.Eventing;

namespace valreza.Workflow.Core.EventProvider
{
    /// <summary>
    /// A user defined .NET EventProvider class for EventProvider ETW Sample.
    /// </summary>
    internal class EventProviderVersionTwo : Eventing::System.Diagnostics.Eventing.EventProvider
    {
        /// <summary>
        /// Creates the provider registered under the given provider id.
        /// </summary>
        /// <param name="id">Provider id</param>
        internal EventProviderVersionTwo(Guid id)
            : base(id)
        { }
        /// <summary>
        /// Mirrors the native EVENT_DATA_DESCRIPTOR layout that WriteEvent reads: an 8-byte
        /// pointer, a 4-byte size and 4 reserved bytes, 16 bytes in all. Changing the offsets or
        /// size would make every write below hand ETW a misread payload.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]        
        private struct EventData
        {
            /// <summary>
            /// The pointer is held as a 64-bit integer on both 32-bit and 64-bit processes, so the
            /// struct keeps its 16-byte size in either.
            /// </summary>
            [FieldOffset(0)]
            internal UInt64 DataPointer;
            [FieldOffset(8)]
            internal uint Size;        // Size of the data pointed to by the DataPointer field.      
            /// <summary>
            /// Reserved is never set in the writers below; a stackalloc block is not guaranteed to
            /// be zeroed, so it holds whatever the stack held.
            /// </summary>
            [FieldOffset(12)]
            internal int Reserved;           // Reserved for internal use.      
        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Int8"></param>
        internal unsafe bool TemplateT_INT8(ref EventDescriptor eventDescriptor, sbyte Prop_Int8)
        {
            // One descriptor per payload field; this count must match both the stackalloc length
            // and the field count the event's manifest template declares.
            int argumentsCount = 1;
            // Defaults to true so that a skipped write, with no session listening at this level
            // and keyword, reads as success to the caller.
            bool retVal = true;

            // Checking first avoids building the payload when no session wants the event; the
            // result of WriteEvent is only returned when this passes.
            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                // The descriptor lives on this method's stack frame and the pointer targets a
                // by-value parameter, so both stay valid only until the method returns; WriteEvent
                // is called synchronously inside that window.
                EventData* userData = stackalloc EventData[argumentsCount];
                // Taking the address of a value-type parameter needs no pinning because parameters
                // live on the stack, not the managed heap.
                userData->DataPointer = (ulong)&Prop_Int8;
                userData->Size = sizeof(sbyte);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt8"></param>
        internal unsafe bool TemplateT_UINT8(ref EventDescriptor eventDescriptor,
            byte Prop_UInt8)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt8;
                userData->Size = sizeof(byte);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt8_HexInt8"></param>
        internal unsafe bool TemplateT_UINT8_HEXINT8(ref EventDescriptor eventDescriptor,
            byte Prop_UInt8_HexInt8)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt8_HexInt8;
                userData->Size = sizeof(byte);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Int16"></param>
        internal unsafe bool TemplateT_INT16(ref EventDescriptor eventDescriptor,
            short Prop_Int16)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Int16;
                userData->Size = sizeof(short);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt16"></param>
        internal unsafe bool TemplateT_UINT16(ref EventDescriptor eventDescriptor,
            ushort Prop_UInt16)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt16;
                userData->Size = sizeof(ushort);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt16_HexInt16"></param>
        internal unsafe bool TemplateT_UINT16_HexInt16(ref EventDescriptor eventDescriptor,
            UInt16 Prop_UInt16_HexInt16)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt16_HexInt16;
                userData->Size = sizeof(UInt16);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Int32"></param>
        internal unsafe bool TemplateT_INT32(ref EventDescriptor eventDescriptor,
            Int32 Prop_Int32)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Int32;
                userData->Size = sizeof(Int32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Uint32"></param>
        internal unsafe bool TemplateT_UINT32(ref EventDescriptor eventDescriptor,
            UInt32 Prop_Uint32)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Uint32;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt32_Pid"></param>
        internal unsafe bool TemplateT_UINT32_PID(ref EventDescriptor eventDescriptor,
            UInt32 Prop_UInt32_Pid)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt32_Pid;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Uint32_Tid"></param>
        internal unsafe bool TemplateT_UINT32_TID(ref EventDescriptor eventDescriptor,
            UInt32 Prop_Uint32_Tid)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Uint32_Tid;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Uint32_IPV4"></param>
        internal unsafe bool TemplateT_UINT32_IPV4(ref EventDescriptor eventDescriptor,
            UInt32 Prop_Uint32_IPV4)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Uint32_IPV4;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Uint32_ERRORCODE"></param>
        internal unsafe bool TemplateT_UINT32_ERRORCODE(ref EventDescriptor eventDescriptor,
            UInt32 Prop_Uint32_ERRORCODE)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Uint32_ERRORCODE;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Uint32_HEXINT32"></param>
        internal unsafe bool TemplateT_UINT32_HEXINT32(ref EventDescriptor eventDescriptor,
            UInt32 Prop_Uint32_HEXINT32)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Uint32_HEXINT32;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Int64"></param>
        internal unsafe bool TemplateT_INT64(ref EventDescriptor eventDescriptor,
            Int64 Prop_Int64)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Int64;
                userData->Size = sizeof(Int64);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt64"></param>
        internal unsafe bool TemplateT_UINT64(ref EventDescriptor eventDescriptor,
            UInt64 Prop_UInt64)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt64;
                userData->Size = sizeof(UInt64);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt64_HEXInt64"></param>
        internal unsafe bool TemplateT_UINT64_HEXInt64(ref EventDescriptor eventDescriptor,
            UInt64 Prop_UInt64_HEXInt64)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt64_HEXInt64;
                userData->Size = sizeof(UInt64);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Float"></param>
        internal unsafe bool TemplateT_FLOAT(ref EventDescriptor eventDescriptor,
            float Prop_Float)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Float;
                userData->Size = sizeof(float);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Double"></param>
        internal unsafe bool TemplateT_DOUBLE(ref EventDescriptor eventDescriptor,
            double Prop_Double)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Double;
                userData->Size = sizeof(double);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Bool"></param>
        internal unsafe bool TemplateT_BOOL(ref EventDescriptor eventDescriptor,
            bool Prop_Bool)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                // The payload is sent as a 4-byte int, 1 for true and 0 for false, rather than the
                // 1-byte managed bool, so the template field must be 4 bytes wide.
                int Temp310int = Prop_Bool ? 1 : 0;
                // The temporary is a local declared inside the enabled block, so its address stays
                // valid through the WriteEvent call just below.
                userData->DataPointer = (ulong)&Temp310int;
                userData->Size = sizeof(int);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Guid"></param>
        internal unsafe bool TemplateT_GUID(ref EventDescriptor eventDescriptor,
            Guid Prop_Guid)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Guid;
                // sizeof(Guid) needs a uint cast because for a struct it is not a compile-time
                // constant; the value is 16.
                userData->Size = (uint)sizeof(Guid);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Pointer"></param>
        internal unsafe bool TemplateT_POINTER(ref EventDescriptor eventDescriptor,
            IntPtr Prop_Pointer)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Pointer;
                // The size follows the process bitness: 4 bytes in a 32-bit process, 8 in a 64-bit
                // one.
                userData->Size = (uint)sizeof(IntPtr);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_FileTime"></param>
        internal unsafe bool TemplateT_FILETIME(ref EventDescriptor eventDescriptor,
            DateTime Prop_FileTime)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                // DateTime is converted to a Windows file time, the count of 100-nanosecond ticks
                // since 1601 UTC, as a 64-bit value. ToFileTime treats the value as local time
                // unless its Kind is Utc, and it throws for dates before 1601.
                long Temp4573373116853800257long = Prop_FileTime.ToFileTime();
                userData->DataPointer = (ulong)&Temp4573373116853800257long;
                userData->Size = sizeof(long);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_SID"></param>
        internal unsafe bool TemplateT_SID(ref EventDescriptor eventDescriptor,
            System.Security.Principal.SecurityIdentifier Prop_SID)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                // The SID is copied into a byte array in its binary form so that it can be pinned;
                // its length varies with the number of sub-authorities.
                byte[] Temp1930344470byte = new byte[Prop_SID.BinaryLength];
                Prop_SID.GetBinaryForm(Temp1930344470byte, 0);
                // The size is set from BinaryLength, the same length used for the array, so the
                // two always agree.
                userData->Size = (uint)Prop_SID.BinaryLength;

                // The array is on the managed heap, so it must stay pinned until WriteEvent
                // returns; the pointer is written and used only inside the fixed block.
                fixed (byte* Temp3180133064pinned = Temp1930344470byte)
                {
                    userData->DataPointer = (ulong)Temp3180133064pinned;
                    retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
                }
            }

            return retVal;

        }


        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_ParamLength_UnicodString_Length"></param>
        /// <param name="Prop_ParamLength_UnicodeString"></param>
        internal unsafe bool TemplateT_ParamLength_UnicodeString(ref EventDescriptor eventDescriptor,
            UInt32 Prop_ParamLength_UnicodString_Length,
            string Prop_ParamLength_UnicodeString)
        {
            int argumentsCount = 2;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                // The first field carries the character count and the second points at the string
                // characters, so a consumer can read the count before the text.
                userData->DataPointer = (ulong)&Prop_ParamLength_UnicodString_Length;
                userData->Size = sizeof(UInt32);
                // The byte size comes from the caller-supplied count, 2 bytes per UTF-16
                // character: a count of 5 gives 10 bytes. The count is not checked against the
                // string's actual length.
                userData[1].Size = (uint)(Prop_ParamLength_UnicodString_Length * 2); // choose length of the whole array

                // Pinning a string yields a pointer to its first character, and the runtime keeps
                // a terminating null after the last one.
                fixed (char* Temp2637263985pinned = Prop_ParamLength_UnicodeString)
                {
                    userData[1].DataPointer = (ulong)Temp2637263985pinned;
                    retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
                }
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Alignment_UInt8_UnicodeString_1"></param>
        /// <param name="Prop_Alignment_UInt8_UnicodeString_2"></param>
        internal unsafe bool TemplateT_Alignment_UInt8_UnicodeString(ref EventDescriptor eventDescriptor,
           byte Prop_Alignment_UInt8_UnicodeString_1,
           string Prop_Alignment_UInt8_UnicodeString_2)
        {
            int argumentsCount = 2;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Alignment_UInt8_UnicodeString_1;
                userData->Size = sizeof(byte);
                // Length plus one covers the null terminator that follows a pinned string, at 2
                // bytes per character: "abc" gives (3 + 1) * 2 = 8 bytes. A null string throws
                // NullReferenceException here, before anything is written.
                userData[1].Size = (uint)((Prop_Alignment_UInt8_UnicodeString_2.Length + 1) * 2); // choose length of the whole array

                fixed (char* Temp1012361432pinned = Prop_Alignment_UInt8_UnicodeString_2)
                {
                    userData[1].DataPointer = (ulong)Temp1012361432pinned;
                    retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
                }
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_ValueMap_Uint8"></param>
        internal unsafe bool TemplateT_ValueMap_UInt8(ref EventDescriptor eventDescriptor,
            byte Prop_ValueMap_Uint8)
        {
            int argumentsCount = 1;
            bool retVal = true;

            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_ValueMap_Uint8;
                userData->Size = sizeof(byte);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_BitMap_Uint8"></param>
        internal unsafe bool TemplateT_BitMap_UInt8(ref EventDescriptor eventDescriptor,
            byte Prop_BitMap_Uint8)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_BitMap_Uint8;
                userData->Size = sizeof(byte);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt32_Win32Error"></param>
        internal unsafe bool TemplateT_UInt32_Win32Error(ref EventDescriptor eventDescriptor,
            UInt32 Prop_UInt32_Win32Error)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt32_Win32Error;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_UInt32_NTSTATUS"></param>
        internal unsafe bool TemplateT_UInt32_NTSTATUS(ref EventDescriptor eventDescriptor,
            UInt32 Prop_UInt32_NTSTATUS)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_UInt32_NTSTATUS;
                userData->Size = sizeof(UInt32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }

        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_Int32_HResult"></param>
        internal unsafe bool TemplateT_Int32_HResult(ref EventDescriptor eventDescriptor,
            Int32 Prop_Int32_HResult)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                userData->DataPointer = (ulong)&Prop_Int32_HResult;
                userData->Size = sizeof(Int32);
                retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
            }

            return retVal;

        }


        /// <summary>
        /// User defined event write method. Event payload could be directly written to the ETW session using the 
        /// WriteEvent method.
        /// </summary>
        /// <param name="eventDescriptor">Event Descriptor</param>
        /// <param name="Prop_FixedCount_Int8"></param>
        internal unsafe bool TemplateT_FixedCount_Int8(ref EventDescriptor eventDescriptor,
            sbyte[] Prop_FixedCount_Int8)
        {
            int argumentsCount = 1;
            bool retVal = true;


            if (this.IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                EventData* userData = stackalloc EventData[argumentsCount];
                // The size is fixed at 15 bytes whatever the array length, to match the 15-element
                // array the template declares. The array is pinned just below, so the pointer is
                // read only while it cannot move.
                userData->Size = 15; // Manifest must have a desicripter with length 15. Description: "WPP Array 15","win:CountedArray"

                // Pinning an array yields a pointer to its first element.
                fixed (sbyte* Temp_Prop_FixedCount_Int8_array0 = Prop_FixedCount_Int8)
                {
                    userData->DataPointer = (ulong)Temp_Prop_FixedCount_Int8_array0;
                    retVal = this.WriteEvent(ref eventDescriptor, argumentsCount, (IntPtr)(void*)userData);
                }
            }

            return retVal;

        }
    }
}
