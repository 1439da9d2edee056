/*
 * Resolves a type and a constructor from this module's metadata tokens and assigns every
 * non-public static field of that type a delegate over a void dynamic IL stub. The stub receives a
 * reference to existing storage of the constructor's declaring type plus the constructor's
 * arguments. It calls the constructor on that storage instead of allocating a new object.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Licensing
{
    internal sealed class ValueTypeMethodBinder
    {
        public static void BindStaticDelegates(int typeToken, int methodToken, int declaringTypeToken)
        {
            Type type;
            ConstructorInfo constructorInfo;
            try
            {
                type = Type.GetTypeFromHandle(typeof(ValueTypeMethodBinder).Module.ModuleHandle.ResolveTypeHandle(typeToken));
                object methodFromHandle;
                if (declaringTypeToken == 0xffffff)
                {
                    methodFromHandle = MethodBase.GetMethodFromHandle(typeof(ValueTypeMethodBinder).Module.ModuleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    methodFromHandle = MethodBase.GetMethodFromHandle(typeof(ValueTypeMethodBinder).Module.ModuleHandle.ResolveMethodHandle(methodToken), typeof(ValueTypeMethodBinder).Module.ModuleHandle.ResolveTypeHandle(declaringTypeToken));
                }

                constructorInfo = (ConstructorInfo)methodFromHandle;
            }
            catch (Exception)
            {
                throw;
            }

            var fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField);
            var index = 0;
            while (index < fields.Length)
            {
                var fieldInfo = fields[index];
                // An exception while building or assigning the delegate leaves that field
                // unchanged, and the loop moves on to the next field.
                try
                {
                    var parameters = constructorInfo.GetParameters();
                    var argumentCount = parameters.Length + 1;
                    var argumentTypes = new Type[argumentCount];
                    // The first argument is a by-reference slot of the declaring type, so the
                    // constructor initializes the caller's value in place.
                    argumentTypes[0] = constructorInfo.DeclaringType.MakeByRefType();
                    for (var i = 1; i < argumentCount; i++)
                    {
                        argumentTypes[i] = parameters[i - 1].ParameterType;
                    }

                    // A null return type makes the stub void, matching a constructor invoked with
                    // call, which returns nothing.
                    var dynamicMethod = new DynamicMethod(string.Empty, null, argumentTypes, type, skipVisibility: true);
                    var iLGenerator = dynamicMethod.GetILGenerator();
                    // argumentCount is at least one here, so ldarg.0 for the reference slot is
                    // always emitted. Example: a constructor taking two ints gives the types ref
                    // T, int and int, and loads arguments 0 to 2.
                    if (argumentCount > 0)
                    {
                        iLGenerator.Emit(OpCodes.Ldarg_0);
                    }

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

                    // Using call rather than newobj runs the constructor on the passed reference
                    // without allocating.
                    iLGenerator.Emit(OpCodes.Call, constructorInfo);
                    iLGenerator.Emit(OpCodes.Ret);
                    var value = dynamicMethod.CreateDelegate(type);
                    fieldInfo.SetValue(null, value);
                }
                catch (Exception)
                {
                }

                index++;
            }
        }
    }
}
