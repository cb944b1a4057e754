/*
 * Keeps application settings as tag/value pairs in one shared ConfigManager instance and stores
 * them in a file with BinaryFormatter. Init names the file and marks the table unloaded. The next
 * getConfiguration call reads the file through Load. After that, AddConfig, getConfig and Remove
 * work on the in-memory list, and Save writes the whole list back. Load passes every type name
 * through ConfigBinder, and any failure while reading leaves an empty table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ConfigSupport
{
	[System.Serializable()]
	public class ConfigValue
	{
		private string _Tag="";
		private object _Value=null;


		public ConfigValue()
		{
		
		}

		public object Value
		{
			get {return _Value;}
			set {_Value=value;}
		}

		public string Tag
		{
			get {return _Tag;}
			set {_Tag=value;}
		}

	}

	/// <summary>
	/// ConfigManager can manage a configuration file.
	/// It can be used as a storage for application settings
	/// </summary>
	public class ConfigManager
	{
		protected ConfigManager()
		{
		}



		private List<ConfigValue> configTable=new List<ConfigValue>();

		private string _fileconfig="";

		private static ConfigManager handle=null;

		/// <summary>
		/// Init clears this so that the next getConfiguration call reloads from the newly named
		/// file.
		/// </summary>
		private bool loaded=false;

		/// <summary>
		/// Get the ConfigManager
		/// </summary>
		public static ConfigManager getConfiguration()
		{
			// A reload replaces the table, so values added but not saved before a later Init are
			// lost.
			if(handle==null)
				handle=new ConfigManager();
			 
			//Load config from file once after Init names it
			if(!handle.loaded)
				handle.Load(handle._fileconfig);
			handle.loaded=true;
			return handle;
		}

		public void AddConfig(string tag,object value)
		{
			// Null values are ignored, and any existing entry for the tag stays unchanged.
			if(value==null) return;
			ConfigValue config=null;
			for(int i=0;i<configTable.Count;i++)
			{
				config=configTable[i];
				if(config==null) continue;
				if(config.Tag==tag) break;
				// Resetting config means it is still null after the loop when no tag matched,
				// which sends control to the append branch.
				config=null;
			}
			if(config==null) 
			{
				config=new ConfigValue();
				configTable.Add(config);
			}
			config.Tag=tag;
			config.Value=value;
		}

		public void Remove(string tag)
		{
			ConfigValue config=null;
			for(int i=0;i<configTable.Count;i++)
			{
				config=configTable[i];
				if(config==null) continue;
				if(config.Tag==tag) 
				{
					configTable.Remove(config);
				}
			}
		}

		public void Save()
		{
			Stream stream=null;
			try
			{
				// FileMode.Create truncates an existing file, so each save rewrites the whole
				// table.
				stream=File.Open(_fileconfig,FileMode.Create);
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Serialize(stream, configTable);
				stream.Close();
			}
			catch
			{
				if(stream!=null)				
				try{stream.Close();}catch{};
				throw;
			}
		}

		public static void Init(string fileconfig)
		{
			if(handle==null)
				handle=new ConfigManager();
			handle._fileconfig=fileconfig;
			handle.loaded=false;
		}

		protected void Load(string fileConfig)
		{
			if(!File.Exists(fileConfig)) return;
			Stream stream=null;
			try
			{
				stream=File.Open(fileConfig,FileMode.Open);
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Binder=new ConfigBinder();
				configTable=(List<ConfigValue>)bFormatter.Deserialize(stream);
				if(configTable==null)
					configTable=new List<ConfigValue>();
				stream.Close();
			}
			catch
			{
				// Any read or binding failure, including ConfigBinder's SerializationException,
				// discards the whole table rather than keeping part of it.
				configTable=new List<ConfigValue>();
				if(stream!=null)				
				try{stream.Close();}catch{};
			}
		}

		public object getConfig(string tag)
		{
			ConfigValue config=null;
			for(int i=0;i<configTable.Count;i++)
			{
				config=configTable[i];
				if(config==null) continue;
				if(config.Tag==tag) 
				{
					return config.Value;
				}
			}
			return null;
		}


	}//eo ConfigManager

	/// <summary>
	/// Lets a configuration file make only its own table; values stay primitives, strings and their arrays
	/// </summary>
	class ConfigBinder:SerializationBinder
	{
		public override Type BindToType(string assemblyName,string typeName)
		{
			// Only the type name is compared; assemblyName is not checked.
			if(typeName==typeof(ConfigValue).FullName) return typeof(ConfigValue);
			if(typeName.StartsWith("System.Collections.Generic.List`1[[ConfigSupport.ConfigValue,")) return typeof(List<ConfigValue>);
			throw new SerializationException("Type not allowed in a configuration file: "+typeName);
		}
	}
}
