/*
 * Registers read and write functions for LoginRequest and several enums in the networking
 * library's generic serializer tables, so values of these types can be sent and received. Each
 * registration class runs its InitializeOnce when the Unity runtime loads and assigns one static
 * delegate per type. A type's reader must consume fields in exactly the order its writer produces
 * them. Enums travel as packed 32-bit integers of their underlying values. LoginRequest travels as
 * a null flag followed by two strings.
 */
using System.Runtime.InteropServices;
using FishNet.Serializing.Helping;
using GlobalData;
using UnityEngine;

namespace FishNet.Serializing.Generated
{
    // GENERATED
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public static class GeneratedReaders___Internal
    {
        // Initializes this script instance.
        [RuntimeInitializeOnLoadMethod]
        private static void InitializeOnce()
        {
            // Each assignment replaces the static delegate for one closed generic type, so a later
            // assignment to the same type would win. This list must stay in step with the writer
            // registrations below.
            GenericReader<LoginRequest>.Read = ReadLoginRequest;
            GenericReader<ObjectTypes>.Read = ReadObjectTypes;
            GenericReader<ObjectTypes[]>.Read = ReadObjectTypesArray;
            GenericReader<DischargeType>.Read = ReadDischargeType;
            GenericReader<ShipActionType>.Read = ReadShipActionType;
            GenericReader<KeyCode>.Read = ReadKeyCode;
            GenericReader<ChatChannel>.Read = ReadChatChannel;
        }

        public static LoginRequest ReadLoginRequest(Reader reader)
        {
            // A leading true means the sender had null and nothing else follows. False is followed
            // by Username and then Password, the order WriteLoginRequest uses.
            if (reader.ReadBoolean())
                return null;

            // Needs the parameterless constructor, since the fields are filled one by one after
            // creation.
            LoginRequest instance = new LoginRequest();
            instance.Username = reader.ReadString();
            instance.Password = reader.ReadString();
            return instance;
        }

        /// <summary>
        /// The cast accepts any int, so a number outside the enum's declared members comes through
        /// as an unnamed enum value rather than failing.
        /// </summary>
        public static ObjectTypes ReadObjectTypes(Reader reader) => (ObjectTypes)reader.ReadInt32(AutoPackType.Packed);
        /// <summary>
        /// The element type is ObjectTypes, whose own reader is registered above.
        /// </summary>
        public static ObjectTypes[] ReadObjectTypesArray(Reader reader) => reader.ReadArrayAllocated<ObjectTypes>();
        public static DischargeType ReadDischargeType(Reader reader) => (DischargeType)reader.ReadInt32(AutoPackType.Packed);
        public static ShipActionType ReadShipActionType(Reader reader) => (ShipActionType)reader.ReadInt32(AutoPackType.Packed);
        public static KeyCode ReadKeyCode(Reader reader) => (KeyCode)reader.ReadInt32(AutoPackType.Packed);
        public static ChatChannel ReadChatChannel(Reader reader) => (ChatChannel)reader.ReadInt32(AutoPackType.Packed);
    }

    // GENERATED
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public static class GeneratedWriters___Internal
    {
        // Initializes this script instance.
        [RuntimeInitializeOnLoadMethod]
        private static void InitializeOnce()
        {
            GenericWriter<LoginRequest>.Write = WriteLoginRequest;
            GenericWriter<ObjectTypes>.Write = WriteObjectTypes;
            GenericWriter<ObjectTypes[]>.Write = WriteObjectTypesArray;
            GenericWriter<DischargeType>.Write = WriteDischargeType;
            GenericWriter<ShipActionType>.Write = WriteShipActionType;
            GenericWriter<KeyCode>.Write = WriteKeyCode;
            GenericWriter<ChatChannel>.Write = WriteChatChannel;
        }

        public static void WriteLoginRequest(this Writer writer, LoginRequest value)
        {
            if (value == null)
            {
                // True marks null and ends the record, matching the reader's early return.
                writer.WriteBoolean(true);
            }
            else
            {
                writer.WriteBoolean(false);
                // Username must come before Password, because the reader assigns the first string
                // to Username.
                writer.WriteString(value.Username);
                writer.WriteString(value.Password);
            }
        }

        /// <summary>
        /// The declared ordinal is sent, e.g. ObjectTypes.Star as 11, so reordering or inserting
        /// enum members changes what peers decode.
        /// </summary>
        public static void WriteObjectTypes(this Writer writer, ObjectTypes value) => writer.WriteInt32((int)value, AutoPackType.Packed);
        public static void WriteObjectTypesArray(this Writer writer, ObjectTypes[] value) => writer.WriteArray<ObjectTypes>(value);
        public static void WriteDischargeType(this Writer writer, DischargeType value) => writer.WriteInt32((int)value, AutoPackType.Packed);
        public static void WriteShipActionType(this Writer writer, ShipActionType value) => writer.WriteInt32((int)value, AutoPackType.Packed);
        public static void WriteKeyCode(this Writer writer, KeyCode value) => writer.WriteInt32((int)value, AutoPackType.Packed);
        /// <summary>
        /// ChatChannel values are negative, e.g. Local is sent as -3, so the packed encoding must
        /// carry signed values.
        /// </summary>
        public static void WriteChatChannel(this Writer writer, ChatChannel value) => writer.WriteInt32((int)value, AutoPackType.Packed);
    }

    // GENERATED
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public static class GeneratedComparers___Internal
    {
        // Initializes this script instance.
        [RuntimeInitializeOnLoadMethod]
        private static void InitializeOnce()
        {
        }
    }
}
