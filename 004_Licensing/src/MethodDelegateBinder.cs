/*
 * Resolves a type and a method from this module's metadata tokens, then assigns every non-public
 * static field of that type a delegate that forwards to the method. Static methods are bound
 * directly; instance methods get a dynamic IL stub that takes the receiver first and then forwards
 * every argument. A field that fails to bind is skipped and the loop moves on.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Licensing
{
    internal sealed class MethodDelegateBinder
    {
        public MethodDelegateBinder()
        {
        }

        public static void BindStaticDelegates(int typeToken, int methodToken, int declaringTypeToken)
        {
            Type type;
            MethodInfo method;
            try
            {
                type = Type.GetTypeFromHandle(typeof(MethodDelegateBinder).Module.ModuleHandle.ResolveTypeHandle(typeToken));
                object methodFromHandle;
                // The token 0xffffff means no declaring type context. Any other value is resolved
                // as the declaring type handle, which lets a method of a generic type resolve
                // against that type.
                if (declaringTypeToken == 0xffffff)
                {
                    methodFromHandle = MethodBase.GetMethodFromHandle(typeof(MethodDelegateBinder).Module.ModuleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    methodFromHandle = MethodBase.GetMethodFromHandle(typeof(MethodDelegateBinder).Module.ModuleHandle.ResolveMethodHandle(methodToken), typeof(MethodDelegateBinder).Module.ModuleHandle.ResolveTypeHandle(declaringTypeToken));
                }

                method = (MethodInfo)methodFromHandle;
            }
            catch (Exception)
            {
                // Resolution and cast errors propagate unchanged, so nothing is bound when they
                // occur.
                throw;
            }

            var fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField);
            var index = 0;
            while (index < fields.Length)
            {
                var field = fields[index];
                try
                {
                    Delegate value;
                    if (method.IsStatic)
                    {
                        value = Delegate.CreateDelegate(field.FieldType, method);
                    }
                    else
                    {
                        var parameters = method.GetParameters();
                        var argumentCount = parameters.Length + 1;
                        var argumentTypes = new Type[argumentCount];
                        // A value-type receiver is passed by reference, so the call works on the
                        // caller's struct rather than on a boxed copy; any reference type is
                        // received as object.
                        if (method.DeclaringType.IsValueType)
                        {
                            argumentTypes[0] = method.DeclaringType.MakeByRefType();
                        }
                        else
                        {
                            argumentTypes[0] = typeof(object);
                        }

                        for (var i = 1; i < argumentCount; i++)
                        {
                            argumentTypes[i] = parameters[i - 1].ParameterType;
                        }

                        // Making the resolved type the stub's owner and setting skipVisibility
                        // lets the stub's IL call non-public targets.
                        var dynamicMethod = new DynamicMethod(string.Empty, method.ReturnType, argumentTypes, type, skipVisibility: true);
                        var iLGenerator = dynamicMethod.GetILGenerator();
                        // Example: an instance method string M(int a, long b) on a class gives the
                        // argument types object, int and long, so argumentCount is 3 and the stub
                        // loads arguments 0 to 2 before the call.
                        iLGenerator.Emit(OpCodes.Ldarg_0);
                        if (argumentCount > 1)
                        {
                            iLGenerator.Emit(OpCodes.Ldarg_1);
                        }

                        if (argumentCount > 2)
                        {
                            iLGenerator.Emit(OpCodes.Ldarg_2);
                        }

                        if (argumentCount > 3)
                        {
                            iLGenerator.Emit(OpCodes.Ldarg_3);
                        }

                        if (argumentCount > 4)
                        {
                            for (var j = 4; j < argumentCount; j++)
                            {
                                iLGenerator.Emit(OpCodes.Ldarg_S, j);
                            }
                        }

                        // A protected internal field selects callvirt, so the call dispatches
                        // virtually; any other accessibility gives a direct call.
                        iLGenerator.Emit(field.IsFamilyOrAssembly ? OpCodes.Callvirt : OpCodes.Call, method);
                        iLGenerator.Emit(OpCodes.Ret);
                        // The delegate is created as the resolved type itself, not as the field's
                        // type as in the static branch.
                        value = dynamicMethod.CreateDelegate(type);
                    }

                    field.SetValue(null, value);
                }
                catch (Exception)
                {
                }

                index++;
            }
        }
    }
}
