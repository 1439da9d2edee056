/*
 * Resolves a type and a constructor from this module's metadata tokens. Every non-public static
 * field of that type then gets a delegate over a dynamic IL stub that takes the constructor's
 * arguments, runs newobj and returns the new instance. A failure for one field is swallowed so the
 * other fields are still processed, while token resolution errors propagate.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Licensing
{
    internal sealed class ConstructorDelegateBinder
    {
        public static void BindStaticDelegates(int typeToken, int methodToken, int declaringTypeToken)
        {
            Type type;
            ConstructorInfo constructorInfo;
            try
            {
                type = Type.GetTypeFromHandle(typeof(ConstructorDelegateBinder).Module.ModuleHandle.ResolveTypeHandle(typeToken));
                object methodFromHandle;
                if (declaringTypeToken == 0xffffff)
                {
                    methodFromHandle = MethodBase.GetMethodFromHandle(typeof(ConstructorDelegateBinder).Module.ModuleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    methodFromHandle = MethodBase.GetMethodFromHandle(typeof(ConstructorDelegateBinder).Module.ModuleHandle.ResolveMethodHandle(methodToken), typeof(ConstructorDelegateBinder).Module.ModuleHandle.ResolveTypeHandle(declaringTypeToken));
                }

                // The cast throws InvalidCastException when the token names an ordinary method,
                // and the catch below rethrows it.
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
                try
                {
                    // Parameters are read again for every field, so each field gets its own stub
                    // with the same signature.
                    var parameters = constructorInfo.GetParameters();
                    var argumentCount = parameters.Length;
                    var argumentTypes = new Type[argumentCount];
                    for (var i = 0; i < argumentCount; i++)
                    {
                        argumentTypes[i] = parameters[i].ParameterType;
                    }

                    // The stub returns the constructor's declaring type, and its arguments match
                    // the constructor's parameters one to one, with no receiver slot.
                    var dynamicMethod = new DynamicMethod(string.Empty, constructorInfo.DeclaringType, argumentTypes, type, skipVisibility: true);
                    var iLGenerator = dynamicMethod.GetILGenerator();
                    // Example: a constructor taking string and int gives argumentCount 2, so
                    // ldarg.0 and ldarg.1 are emitted; a parameterless constructor emits no loads
                    // at all.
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

                    iLGenerator.Emit(OpCodes.Newobj, constructorInfo);
                    iLGenerator.Emit(OpCodes.Ret);
                    var value = dynamicMethod.CreateDelegate(type);
                    // The target is null because every field being set is static.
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
