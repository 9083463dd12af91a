using System;

#if UNITY_IPHONE
using System.Runtime.CompilerServices;
#endif

public class Singleton<T> where T:class, new()
{
	// public
	public static T Instance
	{ 
		get 
		{
			T instance1 = instance;
			if ((object) instance1 == null)
			{
				instance1 = System.Activator.CreateInstance<T> ();
				instance = instance1;
			}			
			return instance1;
		} 
	}
	
	// private
	private static T instance;
}
