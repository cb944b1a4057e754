#:project src
#:property EnableUnsafeBinaryFormatterSerialization=true
using ConfigSupport;

// Prints the setting that the run before saved, then stores and saves this run's value.
ConfigManager.Init(args[0]);
ConfigManager config=ConfigManager.getConfiguration();
System.Console.WriteLine("last run stored: "+(config.getConfig("lastRun")??"nothing"));
config.AddConfig("lastRun",System.DateTime.Now.ToString("s"));
config.Save();
