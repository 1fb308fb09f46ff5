/*
 * Looks up a service attribute first on the type and its base classes, then on the first interface
 * that carries it. If none is found, it returns a fresh instance, so callers never get null.
 */
using System;
using System.Linq;

namespace Mars.inPhoto.Core {
	public static class ServiceAttributeExtensions {
		public static T GetServiceAttribute<T>(this Type type) where T : class, new() {
			Func<Type, T> getAttribute = Extensions<T>.Get;

			var bases = type.GetInterfaces().Select(getAttribute);
			T typeAttribute = getAttribute(type) ?? bases.FirstOrDefault(x => x != null);

			return typeAttribute ?? new T();
		}

		private  static class Extensions<T> where T : class, new(){
			public static T Get(Type t) {
				return Attribute.GetCustomAttribute(t, typeof(T), inherit: true) as T;
			}
		}
	}
	
	public class ServiceKeyAttribute : Attribute {
		public Type Service { get;set; }

		public object Key { get;set; }

		/// <summary>
		/// An unmarked type gets a default attribute with Key null, so it counts as not keyed and
		/// GetServiceType returns null.
		/// </summary>
		public static bool IsKeyed(Type type) {
			return type.GetServiceAttribute<ServiceKeyAttribute>().Key != null;
		}

		public static object GetKey(Type type) {
			return type.GetServiceAttribute<ServiceKeyAttribute>().Key;
		}
	
		public static Type GetServiceType(Type type) {
			return type.GetServiceAttribute<ServiceKeyAttribute>().Service;
		}
	}
}
