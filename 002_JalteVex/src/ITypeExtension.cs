/*
 * Extension methods that find fields and properties on a type and each of its base types, by
 * calling the single-type reflection lookup on each level and stepping to BaseType until it is
 * null. A type with no base type is queried once directly. Collected members are ordered from the
 * most derived level upward.
 */
using System.Reflection;
using System.Collections.Generic;

public static class ITypeExtension
{
	public static FieldInfo[] GetFieldsFromInheritanceChain(this System.Type type, System.Reflection.BindingFlags flags)
	{
		if(type.BaseType != null)
		{
			List<FieldInfo> foundFields = new List<FieldInfo>();
			while(type != null)
			{
				FieldInfo[] foundableFields = type.GetFields(flags);
				for(int i = 0; i < foundableFields.Length; i++)
				{
					// A member already collected at a more derived level is skipped and only
					// logged as a warning, so each FieldInfo appears once in the result.
					if(!foundFields.Contains(foundableFields[i]))
						foundFields.Add(foundableFields[i]);
					else
						BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.HIGH, "Warning: Fieldname "+foundableFields[i].Name+" was already found at a higher level within the Inheritance-hierarchy!");
				}
					 
				type = type.BaseType;
			}
			return foundFields.ToArray();
		}
		else
		{
			return type.GetFields(flags);
		}
	}
	
	public static FieldInfo GetFieldFromInheritanceChain(this System.Type type, string fieldName, BindingFlags flags)
	{
		if(type.BaseType != null)
		{
			while(type != null)
			{
				// Searching from the most derived type upward, the first level declaring the name
				// wins, so a derived field hides a same-named base field.
				FieldInfo foundableField = type.GetField(fieldName, flags);
				if(foundableField != null)
					return foundableField;
				type = type.BaseType;
			}
		}
		else
		{
			return type.GetField(fieldName, flags);
		}
		// Reached only when no level of the chain has a matching field.
		return null;
	}
	
	public static PropertyInfo[] GetPropertiesFromInheritanceChain(this System.Type type, System.Reflection.BindingFlags flags)
	{
		if(type.BaseType != null)
		{
			List<PropertyInfo> foundProperties = new List<PropertyInfo>();
			while(type != null)
			{
				PropertyInfo[] foundableProperties = type.GetProperties(flags);
				for(int i = 0; i < foundableProperties.Length; i++)
				{
					if(!foundProperties.Contains(foundableProperties[i]))
						foundProperties.Add(foundableProperties[i]);
					else
						BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.HIGH, "Warning: Propertyname "+foundableProperties[i].Name+" was already found at a higher level within the Inheritance-hierarchy!");
				}
					 
				type = type.BaseType;
			}
			return foundProperties.ToArray();
		}
		else
		{
			return type.GetProperties(flags);
		}
	}
	
	public static PropertyInfo GetPropertyFromInheritanceChain(this System.Type type, string fieldName, BindingFlags flags)
	{
		if(type.BaseType != null)
		{
			while(type != null)
			{
				PropertyInfo foundableProperty = type.GetProperty(fieldName, flags);
				if(foundableProperty != null)
					return foundableProperty;
				type = type.BaseType;
			}
		}
		else
		{
			return type.GetProperty(fieldName, flags);
		}
		return null;
	}
}
