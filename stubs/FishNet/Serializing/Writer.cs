// Stand-in for FishNet (networking library): writes values into a byte buffer.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using FishNet.Serializing.Helping;
using UnityEngine;

namespace FishNet.Serializing
{
    public class Writer
    {
        private static readonly MethodInfo writeGeneric = typeof(Writer).GetMethod(nameof(Write));
        private static readonly MethodInfo writeArray = typeof(Writer).GetMethod(nameof(WriteArray));
        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() => buffer.ToArray();

        public void WriteBoolean(bool value) => buffer.WriteByte(value ? (byte)1 : (byte)0);

        public void WriteInt32(int value, AutoPackType packType = AutoPackType.Packed)
        {
            if (packType == AutoPackType.Unpacked)
            {
                Span<byte> bytes = stackalloc byte[4];
                BinaryPrimitives.WriteInt32LittleEndian(bytes, value);
                buffer.Write(bytes);
                return;
            }
            uint zigzag = (uint)((value << 1) ^ (value >> 31));
            while (zigzag >= 0x80)
            {
                buffer.WriteByte((byte)(zigzag | 0x80));
                zigzag >>= 7;
            }
            buffer.WriteByte((byte)zigzag);
        }

        public void WriteSingle(float value) => WriteInt32(BitConverter.SingleToInt32Bits(value), AutoPackType.Unpacked);

        public void WriteDouble(double value) => WriteInt64(BitConverter.DoubleToInt64Bits(value));

        /// <summary>Length (-1 for null), then UTF-8 bytes.</summary>
        public void WriteString(string value)
        {
            WriteBytesAndSize(value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        /// <summary>Length (-1 for null), then the bytes.</summary>
        public void WriteBytesAndSize(byte[] value)
        {
            WriteInt32(value == null ? -1 : value.Length);
            if (value != null)
                buffer.Write(value);
        }

        public void WriteDateTime(DateTime value) => WriteInt64(value.ToBinary());

        public void WriteVector2(Vector2 value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
        }

        /// <summary>Length (-1 for null), then each element with Write.</summary>
        public void WriteArray<T>(T[] value)
        {
            WriteInt32(value == null ? -1 : value.Length);
            if (value != null)
            {
                foreach (T item in value)
                    Write(item);
            }
        }

        /// <summary>A value of any type: its GenericWriter if one is set, else a built-in writer.</summary>
        public void Write<T>(T value)
        {
            Action<Writer, T> custom = GenericWriter<T>.Write;
            if (custom != null)
            {
                custom(this, value);
                return;
            }
            Type type = typeof(T);
            object boxed = value;
            if (type == typeof(bool)) WriteBoolean((bool)boxed);
            else if (type == typeof(int)) WriteInt32((int)boxed);
            else if (type == typeof(float)) WriteSingle((float)boxed);
            else if (type == typeof(double)) WriteDouble((double)boxed);
            else if (type == typeof(string)) WriteString((string)boxed);
            else if (type == typeof(byte[])) WriteBytesAndSize((byte[])boxed);
            else if (type == typeof(DateTime)) WriteDateTime((DateTime)boxed);
            else if (type == typeof(Vector2)) WriteVector2((Vector2)boxed);
            else if (type.IsArray) Call(writeArray.MakeGenericMethod(type.GetElementType()), boxed);
            else throw new InvalidOperationException($"No writer for {type}: set GenericWriter<{type.Name}>.Write.");
        }

        /// <summary>Write with the type known only at run time.</summary>
        internal void Write(Type type, object value) => Call(writeGeneric.MakeGenericMethod(type), value);

        /// <summary>
        /// WriteInt64 is private in this stub, while FishNet's Writer makes it public and also has
        /// writers for types such as Vector3 and Quaternion, which this stub lacks.
        /// </summary>
        private void WriteInt64(long value)
        {
            Span<byte> bytes = stackalloc byte[8];
            BinaryPrimitives.WriteInt64LittleEndian(bytes, value);
            buffer.Write(bytes);
        }

        private void Call(MethodInfo method, object value)
        {
            try
            {
                method.Invoke(this, new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
