/*
 * Loads SecureProxy.dll from the folder of the running assembly and calls into its SecureScript
 * type by reflection. One SecureScript instance is created on the first call and kept in static
 * fields. Initialize and SecureMethod01 to SecureMethod09 forward their parameter array to the
 * method of the same name. Initialize also caches its first non-null result.
 */
using UnityEngine;
using System.IO;
using System.Reflection;

public class SecureProxyBridge

{


	/// <summary>
	/// Stays null until the first forwarded call, and that null check is what triggers the load.
	/// </summary>
	private static object assemblyObject;
	private static System.Type assemblyClass;
	private static object initializeObject = null;

	#region private methods
	private static void getProxyAssembly()
	{


		string path = Assembly.GetExecutingAssembly().Location;
		// The DLL is looked up next to the executing assembly's file, so it must be deployed in
		// that folder.
		Assembly assembly = Assembly.LoadFile(Path.GetDirectoryName(path) +  "/SecureProxy.dll");
		assemblyClass = assembly.GetType("SecureScript");
		
		assemblyObject = assembly.CreateInstance("SecureScript");

	}
	
	private static object InitializeCall(object[] parameters)
	{
		if (assemblyObject == null)
			getProxyAssembly();

		MethodInfo method = assemblyClass.GetMethod("Initialize");

		// Wrapping the array in a new object[] passes it as a single argument, so the target
		// method takes one object[]; passing it bare would spread its elements as separate
		// arguments.
		initializeObject = method.Invoke(assemblyObject, new object[]{parameters});

		return initializeObject;
	}

	private static object SecureMethodCall(int index, object[] parameters)
	{
		// Out-of-range indexes return null before any loading happens.
		if (index < 1 || index > 9)
			return null;

		if (assemblyObject == null)
			getProxyAssembly();

		// "{0:00}" pads the index to two digits, so 3 gives "SecureMethod03".
		MethodInfo method = assemblyClass.GetMethod(string.Format("SecureMethod{0:00}", index));
	
		return method.Invoke(assemblyObject, new object[]{parameters});
	}
	#endregion

	#region public methods 

	public static object Initialize(object[] parameters)
	{
		// Only a non-null result short-circuits here, so if Initialize returns null it is invoked
		// again on the next call.
		if (initializeObject != null)
			return initializeObject;

		initializeObject = InitializeCall(parameters);

		return initializeObject;
	}
	
	public static object SecureMethod01(object[] parameters)
	{
		return SecureMethodCall(1, parameters);
	}
	public static object SecureMethod02(object[] parameters)
	{
		return SecureMethodCall(2, parameters);
	}
	public static object SecureMethod03(object[] parameters)
	{
		return SecureMethodCall(3, parameters);
	}
	public static object SecureMethod04(object[] parameters)
	{
		return SecureMethodCall(4, parameters);
	}
	public static object SecureMethod05(object[] parameters)
	{
		return SecureMethodCall(5, parameters);
	}
	public static object SecureMethod06(object[] parameters)
	{
		return SecureMethodCall(6, parameters);
	}
	public static object SecureMethod07(object[] parameters)
	{
		return SecureMethodCall(7, parameters);
	}
	public static object SecureMethod08(object[] parameters)
	{
		return SecureMethodCall(8, parameters);
	}
	public static object SecureMethod09(object[] parameters)
	{
		return SecureMethodCall(9, parameters);
	}

	#endregion

}
