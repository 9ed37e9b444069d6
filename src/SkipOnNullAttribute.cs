/*
 * Declares an attribute that carries no data and may appear once per field, parameter, property or
 * return value.
 */
using System;

namespace fastJSON
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false)]
	public class SkipOnNullAttribute : Attribute
	{
		/// <summary>
		/// The empty constructor gives the attribute no settings.
		/// </summary>
		[System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
		public SkipOnNullAttribute() { }
	}
}
