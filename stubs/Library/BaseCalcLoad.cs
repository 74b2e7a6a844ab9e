// Replacement of the Library BaseCalcLoad: runs a profile-free engine DLL, such as the annuitization engine.
namespace Library
{
	public static class BaseCalcLoad
	{
		public static void Invoke(string rpath, string obj_name, Packet parm, Packet calc, Packet result, string action)
		{
			EngineLoad.Create<IBaseCalc>(rpath, obj_name).Invoke(parm, calc, result, action);
		}
	}
}
