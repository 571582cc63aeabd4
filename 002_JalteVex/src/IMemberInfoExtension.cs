using System;
using System.Reflection;

public static class IMemberInfoExtension
{
	// based on MemberInfo behind the current object, this method gets
	// the inner value of that object
	// not that it only supports FieldInfo and PropertyInfo types, as the
	// values won't be exportable from
	// methods or events anyway
	public static object GetValue(this MemberInfo member, object from)
	{
		if(from == null)
			return null;
		if(member is FieldInfo)
			return (member as FieldInfo).GetValue(from);
		else if(member is PropertyInfo)
			return (member as PropertyInfo).GetValue(from,null);
		
		// Members other than fields and properties, such as methods or events, give null, the same
		// result as a null source object.
		return null;
	}
	
	/// <summary>
	/// Only a failing property write is caught and appended to ErrorLog. A failing field write
	/// throws to the caller. A null target does nothing.
	/// </summary>
	public static void SetValue(this MemberInfo member, object to, object value, ref string ErrorLog)
	{
		if(to == null)
			return;
		if(member is FieldInfo)
			(member as FieldInfo).SetValue(to,value);
		else if(member is PropertyInfo)
		{
			try
			{
			(member as PropertyInfo).SetValue(to,value,null);
			}
			catch(Exception e)
			{
				ErrorLog += e.Message+e.StackTrace+"\n";
			}
		}
	}
	
	// Based on MemberInfo behind the current object,
	// this method returns the returntype of the underlyling property,
	// or field
	public static Type GetFieldPropertyType(this MemberInfo member)
	{
		if(member is FieldInfo)
			return (member as FieldInfo).FieldType;
		else if(member is PropertyInfo)
			return (member as PropertyInfo).PropertyType;
		
		// Returns null for any member that is neither a field nor a property, so callers must
		// check before using the type.
		return null;
	}
}
