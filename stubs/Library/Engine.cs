// Replacement of the Library engine contract: the interfaces the engines implement and their loader.
using System;
using System.Reflection;

namespace Library
{
	/// <summary>A calculation engine: ObjCalc, AppCalc, RollRetCalc.</summary>
	public interface IProdCalc
	{
		void Invoke(ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, string action);
	}

	/// <summary>A print engine: ObjPrint, RollRetPrint.</summary>
	public interface IProdPrint
	{
		void Invoke(ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas the_canvas);
	}

	/// <summary>A graph engine: ObjGraph.</summary>
	public interface IProdGraph
	{
		void Invoke(ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optgraph, Graph the_graph);
	}

	/// <summary>A profile-free engine, such as the annuitization engine.</summary>
	public interface IBaseCalc
	{
		void Invoke(Packet parm, Packet calc, Packet result, string action);
	}

	/// <summary>
	/// Loads the engine named obj_name from rpath + obj_name + ".dll" and creates its first public
	/// class that implements the contract T.
	/// </summary>
	internal static class EngineLoad
	{
		public static T Create<T>(string rpath, string obj_name) where T : class
		{
			Assembly engine = Assembly.LoadFrom(rpath + obj_name + ".dll");
			foreach (Type t in engine.GetExportedTypes()) {
				if (!t.IsAbstract && typeof(T).IsAssignableFrom(t)) {
					return (T)Activator.CreateInstance(t);
				}
			}
			throw new TypeLoadException(obj_name + " has no " + typeof(T).Name);
		}
	}
}
