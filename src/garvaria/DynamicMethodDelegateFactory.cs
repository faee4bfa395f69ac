using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

namespace garvaria
{
	/// <summary>
	/// Creates delegated methods faster than the Invoke method
	/// </summary>
	public class DynamicMethodDelegateFactory
	{
		/// <summary>
		/// Hashtable to store the compiled delegates
		/// </summary>
		private static Hashtable mDynamicMethodCache = new Hashtable();

		/// <summary>
		/// Create a compiled delegate to execute the method using MSIL
		/// </summary>
		/// <param name="method"></param>
		public static DynamicMethodDelegate Create(MethodInfo method)
		{
			// Each MethodInfo is compiled once; later calls return the cached delegate.
			if(mDynamicMethodCache.Contains(method))
				return (DynamicMethodDelegate)mDynamicMethodCache[method];

			// ParameterInfo array
			ParameterInfo[] Parameters = method.GetParameters();
			// The generated method has the shape object(object target, object[] args), which
			// DynamicMethodDelegate must match.
			int InstanceParameterCount = Parameters.Length;
			
			// DynamicMethod(String, Type, Type[], Type)
			Type[] Arguments =  { typeof(object), typeof(object[]) };
			
			// initializes a new instance of the DynamicMethod class
			DynamicMethod dynamicMethodExec = new DynamicMethod(String.Empty,
				typeof(object), Arguments, typeof(DynamicMethodDelegateFactory));
			
			// Generates a new	ILGenerator
			ILGenerator il = dynamicMethodExec.GetILGenerator();

			// The argument count is checked on every call; a mismatch throws
			// TargetParameterCountException before any element is read.
			Label lblMethodArgsCheckOk = il.DefineLabel();
			
			// Load the second parameter [the object array] onto the evaluation stack
			il.Emit(OpCodes.Ldarg_1);

			// Finds the length of [the object array] and pushes it onto the evaluation stack
			il.Emit(OpCodes.Ldlen);

			// Pushes the expected parameter count onto the evaluation stack
			il.Emit(OpCodes.Ldc_I4, InstanceParameterCount);

			// branch if equal
			il.Emit(OpCodes.Beq, lblMethodArgsCheckOk);
			
			// Creates the exception for a wrong parameter count
			il.Emit(OpCodes.Newobj, typeof(TargetParameterCountException).GetConstructor(Type.EmptyTypes));

			// throw the exception
			il.Emit(OpCodes.Throw);

			// For instance methods the target is pushed first so it becomes 'this'; static methods
			// ignore the target argument.
			il.MarkLabel(lblMethodArgsCheckOk);

			// Checks if the method is not declared as static
			if (!method.IsStatic)
			{
				// Pushes the object onto the evaluation stack
				il.Emit(OpCodes.Ldarg_0);
				// A struct's own method takes 'this' as a pointer to the value inside the box
				if (method.DeclaringType.IsValueType)
					il.Emit(OpCodes.Unbox, method.DeclaringType);
			}

			// Loop through and get all of the arguments
			for (int i = 0; i < InstanceParameterCount; i++)
			{
				// Pushes the argument array onto the evaluation stack
				il.Emit(OpCodes.Ldarg_1);

				// Pushes integer representation to the evaluation stack
				il.Emit(OpCodes.Ldc_I4, i);

				// Loads the array element onto the evaluation stack
				il.Emit(OpCodes.Ldelem_Ref);

				// Gets the type for all of the parameters
				Type paramType = Parameters[i].ParameterType;

				// handle value types differently
				if (paramType.IsValueType)
				{
					// Boxed value-type arguments must be exactly of the parameter type. A null
					// element here throws when the delegate runs. Reference-type elements are
					// passed without a cast.
					il.Emit(OpCodes.Unbox_Any, paramType);
				}
			}

			// Check if the method is final, static or a struct's own and if so call it
			if (method.IsFinal || method.IsStatic || method.DeclaringType.IsValueType)
			{
				// Final, static or on a struct - so call, not callvirt (callvirt needs an object reference)
				il.Emit(OpCodes.Call, method);
			}
			else
			{
				// callvirt, just in case its virtual
				il.Emit(OpCodes.Callvirt, method);
			}
			// Looks for a return type
			if (method.ReturnType != typeof(void))
			{
				// the the return type is a value type, then box it
				if (method.ReturnType.IsValueType)
				{
					// Converts a value type to an object reference (type O)
					il.Emit(OpCodes.Box, method.ReturnType);
				}
			}
			else
			{
				// There is no return value from this method
				il.Emit(OpCodes.Ldnull);           
			}

			// Exactly one object is on the stack here: the return value, boxed if it is a value
			// type, or null for void methods.
			il.Emit(OpCodes.Ret);

			// Create the delegate
			// Hashtable allows one writer at a time
			lock (mDynamicMethodCache.SyncRoot)
				mDynamicMethodCache[method] = dynamicMethodExec.CreateDelegate(typeof(DynamicMethodDelegate));
			return (DynamicMethodDelegate)mDynamicMethodCache[method];

		}
	}
}
