/*
 * Limits which types BinaryFormatter may build from a server reply: exception types, primitives,
 * string, decimal, DateTime, Guid, arrays of these, and non-generic core System.Collections types;
 * any other type throws.
 */
using System;

namespace DXChannels
{
	// Допускает при десериализации ответа сервера только исключения и простые типы.
	public sealed class ServerExceptionBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			if(type != null && IsAllowed(type))
			{
				return type;
			}
			throw new System.Runtime.Serialization.SerializationException("Unexpected type in server response: " + typeName);
		}

		private static bool IsAllowed(Type type)
		{
			// An array such as Guid[][] is judged by its innermost element type, here Guid.
			while(type.IsArray)
			{
				type = type.GetElementType();
			}
			if(typeof(Exception).IsAssignableFrom(type) || type.IsPrimitive || type == typeof(string)
				|| type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid))
			{
				return true;
			}
			return type.Assembly == typeof(object).Assembly && !type.IsGenericType && type.Namespace == "System.Collections";
		}
	}
}
