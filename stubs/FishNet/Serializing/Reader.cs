// Stand-in for FishNet (networking library): reads what Writer wrote.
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
    public class Reader
    {
        private static readonly MethodInfo readGeneric = typeof(Reader).GetMethod(nameof(Read));
        private static readonly MethodInfo readArray = typeof(Reader).GetMethod(nameof(ReadArrayAllocated));
        private readonly byte[] data;
        private int position;

        public Reader(byte[] data)
        {
            this.data = data;
        }

        public bool ReadBoolean() => Take(1)[0] != 0;

        public int ReadInt32(AutoPackType packType = AutoPackType.Packed)
        {
            if (packType == AutoPackType.Unpacked)
                return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
            uint zigzag = 0;
            for (int shift = 0; ; shift += 7)
            {
                if (shift > 28)
                    throw new InvalidDataException("Packed int longer than 5 bytes.");
                byte b = Take(1)[0];
                zigzag |= (uint)(b & 0x7F) << shift;
                if (b < 0x80)
                    break;
            }
            return (int)(zigzag >> 1) ^ -(int)(zigzag & 1);
        }

        public float ReadSingle() => BitConverter.Int32BitsToSingle(ReadInt32(AutoPackType.Unpacked));

        public double ReadDouble() => BitConverter.Int64BitsToDouble(ReadInt64());

        public string ReadString()
        {
            byte[] bytes = ReadBytesAndSizeAllocated();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadBytesAndSizeAllocated()
        {
            int length = ReadInt32();
            return length < 0 ? null : Take(length).ToArray();
        }

        public DateTime ReadDateTime() => DateTime.FromBinary(ReadInt64());

        public Vector2 ReadVector2()
        {
            float x = ReadSingle();
            return new Vector2(x, ReadSingle());
        }

        public T[] ReadArrayAllocated<T>()
        {
            int length = ReadInt32();
            if (length < 0)
                return null;
            if (length > data.Length - position)
                throw new EndOfStreamException($"Array of {length} cannot fit the data left.");
            T[] array = new T[length];
            for (int i = 0; i < length; i++)
                array[i] = Read<T>();
            return array;
        }

        /// <summary>A value of any type: its GenericReader if one is set, else a built-in reader.</summary>
        public T Read<T>()
        {
            Func<Reader, T> custom = GenericReader<T>.Read;
            if (custom != null)
                return custom(this);
            Type type = typeof(T);
            object value;
            if (type == typeof(bool)) value = ReadBoolean();
            else if (type == typeof(int)) value = ReadInt32();
            else if (type == typeof(float)) value = ReadSingle();
            else if (type == typeof(double)) value = ReadDouble();
            else if (type == typeof(string)) value = ReadString();
            else if (type == typeof(byte[])) value = ReadBytesAndSizeAllocated();
            else if (type == typeof(DateTime)) value = ReadDateTime();
            else if (type == typeof(Vector2)) value = ReadVector2();
            else if (type.IsArray) value = Call(readArray.MakeGenericMethod(type.GetElementType()));
            else throw new InvalidOperationException($"No reader for {type}: set GenericReader<{type.Name}>.Read.");
            return (T)value;
        }

        /// <summary>Read with the type known only at run time.</summary>
        internal object Read(Type type) => Call(readGeneric.MakeGenericMethod(type));

        /// <summary>
        /// ReadInt64 is private in this stub, while FishNet's Reader makes it public and also has
        /// readers for types such as Vector3 and Quaternion, which this stub lacks.
        /// </summary>
        private long ReadInt64() => BinaryPrimitives.ReadInt64LittleEndian(Take(8));

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count > data.Length - position)
                throw new EndOfStreamException("Read past the end of the data.");
            ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(data, position, count);
            position += count;
            return span;
        }

        private object Call(MethodInfo method)
        {
            try
            {
                return method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }
    }
}
