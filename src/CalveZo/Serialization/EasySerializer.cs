/*
 * Keeps one shared instance that writes an object to a file and reads one back through
 * BinaryFormatter, and serialises calls on that instance with a private lock. A save reports
 * success through its return value. A load reports through a callback that runs on the calling
 * thread inside the lock, with (false, null) when the file is missing or deserialisation throws.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine;
using System.Security.Cryptography;

namespace CalveZo.Serialization
{
	/// <summary>
	/// Easy serializer.
	/// </summary>
	public class EasySerializer
	{
		private static readonly EasySerializer _instance;

		private object _lock;
		
		// Explicit static constructor to tell C# compiler
		// not to mark type as beforefieldinit
		static EasySerializer()
		{
			// The static constructor runs once, on first use of the type, so Instance never
			// returns null.
			_instance = new EasySerializer();
		}
		
		public EasySerializer()
		{
			this._lock = new object();
		}
		
		public static EasySerializer Instance
		{
			get
			{
				return _instance;
			}
		}

		public void LoadFromFile(string filePath, Action<bool, object> completionHandler, EnumEasyFormat format = EnumEasyFormat.Binary)
		{
			lock (_lock) 
			{
				bool success = false;

				object returnData = null;
				
				if (!File.Exists(filePath))
				{
					// The handler runs while the lock is held, so other threads calling either
					// method wait until it returns.
					completionHandler(success, returnData);
					return;
				}
				
				BinaryFormatter binaryFormater = new BinaryFormatter();
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

				try
				{
					returnData = binaryFormater.Deserialize(fileStream);
				
					success = true;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					fileStream.Close();
				}
				
				completionHandler(success, returnData);
			}
		}
		
		public bool SaveToFile(string filePath, object data, EnumEasyFormat format = EnumEasyFormat.Binary)
		{
			lock (_lock) 
			{
				bool success = false;

				FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write);
				
				IFormatter formatter = new BinaryFormatter();
				
				try
				{
					formatter.Serialize(fileStream, data);
					
					success = true;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					fileStream.Close();
				}
			
				return success;
			}
		}
	}
}
