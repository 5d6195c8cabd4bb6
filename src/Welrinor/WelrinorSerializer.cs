/*
 * Converts objects to and from bytes with BinaryFormatter, with Base64 string wrappers over the
 * same bytes. A string from SerializeToString reads back only through the string overload of
 * Deserialize. Initialize does nothing.
 */
namespace Welrinor
{
	using System;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.IO;

	public class WelrinorSerializer
	{
		public static void Initialize()
		{
		}
		
		public static byte[] Serialize<T>(T obj)
		{
			using(MemoryStream ms = new MemoryStream())
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(ms, obj);
				return ms.ToArray();
			}
		}
		
		public static T Deserialize<T>(byte[] objBytes)
		{
			using(MemoryStream ms = new MemoryStream())
			{
				WelrinorLog.Dbg ("De Serializing object of " + typeof(T).ToString());
				ms.Write(objBytes,0,objBytes.Length);
				// Writing leaves the position at the end, so the stream must be rewound before the
				// formatter reads from it.
				ms.Seek(0,SeekOrigin.Begin);
				BinaryFormatter bf = new BinaryFormatter();
				return (T)bf.Deserialize(ms);
			}
		}

		[Obsolete("Use xml serializer instead for better performance if you are only serializing to string always.")]
		public static string SerializeToString<T>(T obj)
		{
			return Convert.ToBase64String(Serialize(obj));
		}

		public static T Deserialize<T>(string objString)
		{
			return Deserialize<T>(Convert.FromBase64String(objString));
		}	
	}
}
