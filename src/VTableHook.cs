/*
 * Supports rewriting and inspecting CIL with the Microsoft.Cci object model.
 * OperationSizeCalculator gives the encoded byte size of each operation, and
 * OperationListExtensions adds those sizes to find an operation's offset in a list. The
 * DummyOperation family supplies marker operations. ParameterMatcher, PropertyAttributeReader and
 * TypeNameResolver link Cci definitions to reflection types by comparing type-name strings built
 * on each side. RetryingStringBuilder repeats a native-style call while it reports an insufficient
 * buffer, growing its builders between attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Runtime.Hosting;

internal static class OperationSizeCalculator
{
  /// <summary>
  /// Lists conditional and unconditional branches, leave, switch, jmp and break as operations that
  /// transfer control.
  /// </summary>
  internal static bool IsBranch(this OperationCode code)
  {
	return code == OperationCode.Beq || code == OperationCode.Beq_S || code == OperationCode.Bge || code == OperationCode.Bge_S || code == OperationCode.Bge_Un || code == OperationCode.Bge_Un_S || code == OperationCode.Bgt || code == OperationCode.Bgt_S || code == OperationCode.Bgt_Un || code == OperationCode.Bgt_Un_S || code == OperationCode.Ble || code == OperationCode.Ble_S || code == OperationCode.Ble_Un || code == OperationCode.Ble_Un_S || code == OperationCode.Blt || code == OperationCode.Blt_S || code == OperationCode.Blt_Un || code == OperationCode.Blt_Un_S || code == OperationCode.Bne_Un || code == OperationCode.Bne_Un_S || code == OperationCode.Br || code == OperationCode.Br_S || code == OperationCode.Break || code == OperationCode.Brfalse || code == OperationCode.Brfalse_S || code == OperationCode.Brtrue || code == OperationCode.Brtrue_S || code == OperationCode.Jmp || code == OperationCode.Leave || code == OperationCode.Leave_S || code == OperationCode.Switch;
  }

  /// <summary>
  /// Returns opcode bytes plus inline operand bytes. The range checks use the numeric order of
  /// OperationCode values to choose a switch. For example, Ldc_I4 gives 1+4=5, Ldarg (two-byte
  /// opcode) gives 2+2=4, and Switch with 3 targets gives 1+4+12=17.
  /// </summary>
  internal static uint GetOperationSize(this OperationCode code, int switchTargetCount)
  {
	var size = 0;
	var isArrayOperation=false;
	switch(code)
	{
	  // These array pseudo-operations are counted as a fixed 5 bytes and skip the opcode and
	  // operand logic below.
	  case OperationCode.Array_Create:
	  case OperationCode.Array_Create_WithLowerBound:
	  case OperationCode.Array_Get:
	  case OperationCode.Array_Set:
	  case OperationCode.Array_Addr:
		isArrayOperation=true;
		size+=5;
	  break;
	}
	if(!isArrayOperation)
	{
	  // In CIL, opcodes at or above 0xFE00 are encoded with the 0xFE prefix byte, so they take two
	  // bytes.
	  if((int)code<0xFE00)
	  {
		size++;
	  }
	  else
	  {
		size+=2;
	  }
	  if(code<=OperationCode.Refanyval)
	  {
		if(code<=OperationCode.Ldelema)
		{
		  switch(code)
		  {
			case OperationCode.Ldarg_S:
			case OperationCode.Ldarga_S:
			case OperationCode.Starg_S:
			case OperationCode.Ldloc_S:
			case OperationCode.Ldloca_S:
			case OperationCode.Stloc_S:
			size++;
			break;
			case OperationCode.Ldc_I4_S:
			size++;
			break;
			case OperationCode.Ldc_I4:
			size+=4;
			break;
			case OperationCode.Ldc_I8:
			size+=8;
			break;
			case OperationCode.Ldc_R4:
			size+=4;
			break;
			case OperationCode.Ldc_R8:
			size+=8;
			break;
			case OperationCode.Jmp:
			case OperationCode.Call:
			case OperationCode.Calli:
			size+=4;
			break;
			case OperationCode.Br_S:
			case OperationCode.Brfalse_S:
			case OperationCode.Brtrue_S:
			case OperationCode.Beq_S:
			case OperationCode.Bge_S:
			case OperationCode.Bgt_S:
			case OperationCode.Ble_S:
			case OperationCode.Blt_S:
			case OperationCode.Bne_Un_S:
			case OperationCode.Bge_Un_S:
			case OperationCode.Bgt_Un_S:
			case OperationCode.Ble_Un_S:
			case OperationCode.Blt_Un_S:
			size++;
			break;
			case OperationCode.Br:
			case OperationCode.Brfalse:
			case OperationCode.Brtrue:
			case OperationCode.Beq:
			case OperationCode.Bge:
			case OperationCode.Bgt:
			case OperationCode.Ble:
			case OperationCode.Blt:
			case OperationCode.Bne_Un:
			case OperationCode.Bge_Un:
			case OperationCode.Bgt_Un:
			case OperationCode.Ble_Un:
			case OperationCode.Blt_Un:
			size+=4;
			break;
			case OperationCode.Switch:
			// A switch has a 4-byte target count followed by one 4-byte offset for each target, so
			// switchTargetCount must match the operand table.
			size+=4+(4*switchTargetCount);
			break;
			case OperationCode.Callvirt:
			case OperationCode.Cpobj:
			case OperationCode.Ldobj:
			case OperationCode.Ldstr:
			case OperationCode.Newobj:
			case OperationCode.Castclass:
			case OperationCode.Isinst:
			case OperationCode.Unbox:
			case OperationCode.Ldfld:
			case OperationCode.Ldflda:
			case OperationCode.Stfld:
			case OperationCode.Ldsfld:
			case OperationCode.Ldsflda:
			case OperationCode.Stsfld:
			case OperationCode.Stobj:
			case OperationCode.Box:
			case OperationCode.Newarr:
			case OperationCode.Ldelema:
			size+=4;
			break;
			default: break;
		  }
		}
		else
		{
		  switch(code)
		  {
			case OperationCode.Ldelem:
			case OperationCode.Stelem:
			case OperationCode.Unbox_Any:
			case OperationCode.Refanyval:
			size+=4;
			break;
			default: break;
		  }
		}
	  }
	  else if(code<=OperationCode.Ldtoken)
	  {
		switch(code)
		{
		  case OperationCode.Mkrefany:
		  case OperationCode.Ldtoken:
		  size+=4;
		  break;
		}
	  }
	  else
	  {
		switch(code)
		{
		  case OperationCode.Localloc:
		  case OperationCode.Endfilter:
		  case OperationCode.Volatile_:
		  case OperationCode.Tail_:
		  case OperationCode.Cpblk:
		  case OperationCode.Initblk:
		  // These two-byte opcodes have no inline operand and keep the 2 bytes already counted.
		  case OperationCode.Rethrow:
		  break;
		  case OperationCode.Unaligned_:
		  case OperationCode.No_:
		  size++;
		  break;
		  case OperationCode.Leave_S:
		  size++;
		  break;
		  case OperationCode.Ldarg:
		  case OperationCode.Ldarga:
		  case OperationCode.Starg:
		  case OperationCode.Ldloc:
		  case OperationCode.Ldloca:
		  case OperationCode.Stloc:
		  size+=2;
		  break;
		  case OperationCode.Ldftn:
		  case OperationCode.Ldvirtftn:
		  case OperationCode.Initobj:
		  case OperationCode.Constrained_:
		  case OperationCode.Sizeof:
		  case OperationCode.Leave:
		  size+=4;
		  break;
		  default: break;
		}
	  }
	}
	return (uint)size;
  }
}

internal static class OperationListExtensions
{
  /// <summary>
  /// Adds the sizes of the operations before the one found by reference identity. For example,
  /// [Ldc_I4, Ldarg_S, target] gives 5+2=7. If the operation is absent, the result is the size of
  /// the whole list.
  /// </summary>
  internal static uint GetOffsetOf(this List<IOperation> operations,IOperation operation)
  {
	var offset=0U;
	foreach(var current in operations)
	{
	  if(ReferenceEquals(current,operation))
	  {
		break;
	  }
	  uint size;
	  if(current.OperationCode==OperationCode.Switch)
	  {
		// For a switch, the number of targets is taken from the length of the Value array.
		size=current.OperationCode.GetOperationSize((current.Value as Array).Length);
	  }
	  else
	  {
		size=current.OperationCode.GetOperationSize(0);
	  }
	  offset+=size;
	}
	return offset;
  }
}

/// <summary>
/// A marker operation with no real position: Offset is uint.MaxValue, the code is Nop, the value is
/// null, and the location is the dummy primary source location.
/// </summary>
internal class DummyOperation:IOperation
{
  public ILocation Location
  {
	get{return SourceDummy.PrimarySourceLocation;}
  }

  public uint Offset
  {
	get{return uint.MaxValue;}
  }

  public OperationCode OperationCode
  {
	get{return OperationCode.Nop;}
  }

  public object Value
  {
	get{return null;}
  }
}

internal abstract class DummyOperationBase:DummyOperation
{
}

internal class NullOperation:DummyOperationBase
{
}

internal class PlaceholderOperation:DummyOperationBase
{
}

/// <summary>
/// Reimplements IOperation.OperationCode, so code reading through IOperation sees Endfinally, while
/// the inherited public property still returns Nop.
/// </summary>
internal class EndFinallyOperation:DummyOperationBase,IOperation
{
  OperationCode IOperation.OperationCode
  {
	get{return OperationCode.Endfinally;}
  }
}

internal static class ParameterMatcher
{
  /// <summary>
  /// Matching runs in three stages. First the type-name strings must be equal. Then the
  /// by-reference and out flags must agree. Finally, for a by-value parameter, both sides must be
  /// arrays or both not, and array element types are compared recursively.
  /// </summary>
  internal static bool MatchesParameter(this IParameterDefinition parameter,ParameterInfo parameterInfo)
  {
	var parameterTypeKey=GetParameterTypeKey(parameter);
	var clrTypeName=TypeNameResolver.GetTypeName(parameterInfo.ParameterType);
	var matches=parameterTypeKey==clrTypeName;
	if(matches)
	{
	  matches=parameterInfo.ParameterType.IsByRef==parameter.IsByReference && parameterInfo.IsOut==parameter.IsOut;
	}
	if(matches && !parameter.IsByReference)
	{
	  var isClrArray=parameterInfo.ParameterType.IsArray;
	  var arrayType=parameter.Type.ResolvedType as IArrayType;
	  var isCciArray=arrayType!=null;
	  matches=isClrArray==isCciArray;
	  if(matches)
	  {
		if(isClrArray)
		{
		  matches=TypeNameResolver.IsSameTypeAs(arrayType.ElementType.ResolvedType,parameterInfo.ParameterType.GetElementType());
		}
	  }
	}
	return matches;
  }

  /// <summary>
  /// Builds the Cci type name and appends '&amp;' for by-reference parameters, so it can be
  /// compared with reflection names of ByRef types.
  /// </summary>
  internal static string GetParameterTypeKey(this IParameterDefinition parameter)
  {
	var builder=new StringBuilder(TypeHelper.GetTypeName(parameter.Type.ResolvedType));
	if(parameter.IsByReference)
	{
	  builder.Append('&');
	}
	return builder.ToString();
  }
}

internal static class PropertyAttributeReader
{
  internal static Attribute GetAttribute(this IPropertyDefinition propertyDef,Type containingCLRType,Type clrAttributeType)
  {
	return GetAttribute(propertyDef,containingCLRType,clrAttributeType,false);
  }

  internal static Attribute GetAttribute(this IPropertyDefinition propertyDef,Type containingCLRType,Type clrAttributeType,bool inherit)
  {
	// Returns the first matching attribute, or null when the property or attribute is not found.
	return CreateAttributeEnumerable(propertyDef,containingCLRType,clrAttributeType,inherit).FirstOrDefault();
  }

  internal static IEnumerable<Attribute> GetAttributes(this IPropertyDefinition propertyDef,Type containingCLRType,Type clrAttributeType)
  {
	return CreateAttributeEnumerable(propertyDef,containingCLRType,clrAttributeType,false);
  }

  /// <summary>
  /// Written as an iterator, so the reflection lookup runs only when the sequence is enumerated. It
  /// yields nothing when no matching PropertyInfo exists.
  /// </summary>
  internal static IEnumerable<Attribute> CreateAttributeEnumerable(this IPropertyDefinition propertyDef,Type containingCLRType,Type clrAttributeType,bool inherit)
  {
	var propertyInfo=FindPropertyInfo(propertyDef,containingCLRType);
	if(propertyInfo!=null)
	{
	  var attributes=propertyInfo.GetCustomAttributes(clrAttributeType,inherit);
	  for(var index=0;index<attributes.Length;index++)
	  {
		yield return (Attribute)attributes[index];
	  }
	}
  }

  /// <summary>
  /// Only instance properties are searched, both public and non-public.
  /// </summary>
  private static readonly BindingFlags PropertyBindingFlags=BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
  /// <summary>
  /// Picks the first reflection property with the same name and the same number of index
  /// parameters, where each index parameter passes MatchesParameter in order. Returns null if none
  /// match.
  /// </summary>
  internal static PropertyInfo FindPropertyInfo(this IPropertyDefinition propertyDef,Type containingCLRType)
  {
	var candidates=containingCLRType.GetProperties(PropertyBindingFlags).Where(p=>
	{
	  var indexParameters=p.GetIndexParameters();
	  var parameters=propertyDef.Parameters.ToList();
	  if(p.Name==propertyDef.Name.Value && indexParameters.Length==parameters.Count)
	  {
		for(var i=0;i<indexParameters.Length;i++)
		{
		  if(!parameters[i].MatchesParameter(indexParameters[i]))
		  {
			return false;
		  }
		}
		return true;
	  }
	  return false;
	});
	return candidates.FirstOrDefault();
  }

  internal static bool IsStaticProperty(this IPropertyDefinition propertyDef)
  {
	// If there is a getter, it decides the result. Otherwise the setter decides. A property with
	// neither accessor is treated as non-static.
	if(propertyDef.Getter!=null)
	{
	  return propertyDef.Getter.ResolvedMethod.IsStatic;
	}
	return propertyDef.Setter!=null && propertyDef.Setter.ResolvedMethod.IsStatic;
  }
}

internal static class TypeNameResolver
{
  internal static IMethodDefinition FindMethod(ITypeDefinition type,IName name,params ITypeReference[] parameterTypes)
  {
	return FindMethod(type.GetMembersNamed(name,false),name,parameterTypes);
  }

  /// <summary>
  /// Matches on the name's UniqueKey and the parameter count, then checks each parameter against
  /// parameterTypes in order. When no method matches, returns Dummy.Method rather than null.
  /// </summary>
  internal static IMethodDefinition FindMethod(IEnumerable<ITypeDefinitionMember> members,IName name,params ITypeReference[] parameterTypes)
  {
	foreach(var member in members)
	{
	  var method=member as IMethodDefinition;
	  if(method!=null && method.Name.UniqueKey==name.UniqueKey)
	  {
		if(method.ParameterCount==parameterTypes.Length)
		{
		  var matches=true;
		  var index=0;
		  foreach(var parameter in method.Parameters)
		  {
			var expectedType=parameterTypes[index++];
			// A by-reference parameter matches only if the expected type is a ManagedPointerType
			// whose target type is equivalent.
			if(parameter.IsByReference && expectedType is ManagedPointerType)
			{
			  var pointerType=(ManagedPointerType)expectedType;
			  if(TypeHelper.TypesAreEquivalent(parameter.Type,pointerType.TargetType,false))
			  {
				continue;
			  }
			  matches=false;
			  break;
			}
			if(!TypeHelper.TypesAreEquivalent(parameter.Type,expectedType,false))
			{
			  matches=false;
			  break;
			}
			// This point is reached only when the expected type was not a managed pointer. Any
			// by-ref, out or modified parameter is then rejected even if its type is equivalent.
			if(parameter.IsByReference || parameter.IsOut || parameter.IsModified)
			{
			  matches=false;
			  break;
			}
		  }
		  if(matches)
		  {
			return method;
		  }
		}
	  }
	}
	return Dummy.Method;
  }

  internal static Type ToRuntimeType(this ITypeDefinition type)
  {
	return ToRuntimeType(type,NameFormattingOptions.None);
  }

  internal static Type ToRuntimeType(this ITypeDefinition type,NameFormattingOptions options)
  {
	return ToRuntimeType(type,false,options);
  }

  internal static Type ToRuntimeType(this ITypeDefinition type,bool byReference,NameFormattingOptions options)
  {
	var typeName=TypeHelper.GetTypeName(type,options);
	if(byReference)
	{
	  typeName+=StringDecoder.a("ᒏ");
	}
	// Tries Type.GetType on the formatted name first. If that fails, it loads the defining
	// assembly from its file location and looks the name up there. Any exception is swallowed, and
	// the result is then null.
	var runtimeType=Type.GetType(typeName);
	if(runtimeType==null)
	{
	  try
	  {
		var definingAssembly=(IAssembly)TypeHelper.GetDefiningUnit(type.ResolvedType);
		var loadedAssembly=Assembly.LoadFrom(definingAssembly.Location);
		runtimeType=loadedAssembly.GetType(typeName);
	  }
	  catch
	  {}
	}
	return runtimeType;
  }

  internal static string GetGenericTypeName(this ITypeDefinition type)
  {
	var typeName=TypeHelper.GetTypeName(type.ResolvedType,NameFormattingOptions.UseReflectionStyleForNestedTypeNames);
	if(type.ResolvedType.IsGeneric)
	{
	  // Only generic types get extra formatting, using the generic parameter count.
	  typeName=string.Format(StringDecoder.a("ᓤᒙᓦᓉᓤᒚᓦ"),typeName,type.ResolvedType.GenericParameterCount);
	}
	return typeName;
  }

  /// <summary>
  /// Compares formatted names first, then array shape. For arrays it recurses on the element types,
  /// so nested arrays are checked at every level.
  /// </summary>
  internal static bool IsSameTypeAs(this ITypeDefinition type,Type clrType)
  {
	var typeName=TypeHelper.GetTypeName(type);
	var clrTypeName=GetTypeName(clrType);
	var matches=typeName==clrTypeName;
	if(matches)
	{
	  var isClrArray=clrType.IsArray;
	  var arrayType=type as IArrayType;
	  var isCciArray=arrayType!=null;
	  matches=isClrArray==isCciArray;
	  if(matches)
	  {
		if(isClrArray)
		{
		  matches=IsSameTypeAs(arrayType.ElementType.ResolvedType,clrType.GetElementType());
		}
	  }
	}
	return matches;
  }

  /// <summary>
  /// Follows GetElementType down to the type that has no element type. Callers must pass a type
  /// with HasElementType, because the first element type is used without a null check.
  /// </summary>
  internal static Type GetInnermostElementType(Type type)
  {
	var elementType=type.GetElementType();
	for(;elementType.HasElementType;elementType=elementType.GetElementType())
	{}
	return elementType;
  }

  internal static bool IsGenericParameterType(Type type)
  {
	// True for a generic parameter itself, or for an array, pointer or by-ref type whose innermost
	// element type is one.
	return type.IsGenericParameter || (type.HasElementType && GetInnermostElementType(type).IsGenericParameter);
  }

  /// <summary>
  /// Builds a name to compare with Cci names. Generic parameters get no namespace prefix. The
  /// trailing suffixes are stripped and later re-appended in reverse order, the backtick arity is
  /// removed, and generic arguments are added recursively. For example, List&lt;int&gt; becomes
  /// System.Collections.Generic.List&lt;System.Int32&gt;.
  /// </summary>
  internal static string GetTypeName(Type type)
  {
	var builder=new StringBuilder();
	if(!IsGenericParameterType(type))
	{
	  builder.Append(type.Namespace);
	  builder.Append('.');
	}
	var name=type.Name;
	var hasSuffix=name.EndsWith(StringDecoder.a("ᒏ"));
	if(hasSuffix)
	{
	  name=name.Remove(name.Length-1,1);
	}
	var isArray=name.EndsWith(StringDecoder.a("ᓄᓆ"));
	if(isArray)
	{
	  name=name.Remove(name.Length-2,2);
	}
	var backtickIndex=name.IndexOf('`');
	if(backtickIndex!=-1)
	{
	  name=name.Substring(0,backtickIndex);
	}
	builder.Append(name);
	// Generic arguments are added only when the name carried a backtick. For element types such as
	// arrays, they come from the innermost element type.
	if(backtickIndex!=-1)
	{
	  if(type.IsGenericType)
	  {
		AppendGenericArguments(builder,type);
	  }
	  else if(type.HasElementType)
	  {
		var elementType=GetInnermostElementType(type);
		if(elementType.IsGenericType)
		{
		  AppendGenericArguments(builder,elementType);
		}
	  }
	}
	if(isArray)
	{
	  builder.Append(StringDecoder.a("ᓄᓆ"));
	}
	if(hasSuffix)
	{
	  builder.Append(StringDecoder.a("ᒏ"));
	}
	return builder.ToString();
  }

  /// <summary>
  /// Adds nothing for a type with no generic arguments. Otherwise it writes angle brackets around
  /// each argument's recursive GetTypeName, with a separator between arguments.
  /// </summary>
  private static void AppendGenericArguments(StringBuilder builder,Type type)
  {
	var arguments=type.GetGenericArguments();
	if(arguments.Length==0)
	{
	  return;
	}
	builder.Append('<');
	for(var i=0;i<arguments.Length;i++)
	{
	  if(i>0)
	  {
		builder.Append(StringDecoder.a("ᒕᒉ"));
	  }
	  builder.Append(GetTypeName(arguments[i]));
	}
	builder.Append('>');
  }
}

class RetryingStringBuilder
{
	public RetryingStringBuilder(){
		str = new System.Text.StringBuilder();
		UpdateMinCapacity();
	}
	
	public RetryingStringBuilder(int capacity){
		str = new System.Text.StringBuilder(capacity);
		UpdateMinCapacity();
	}
	
	public RetryingStringBuilder(string str){
		this.str = new System.Text.StringBuilder(str);
		UpdateMinCapacity();
	}
	
	public RetryingStringBuilder(string str, int capacity){
		this.str = new System.Text.StringBuilder(str, capacity);
		UpdateMinCapacity();
	}

  System.Text.StringBuilder str;

  /// <summary>
  /// The capacity that EnsureCapacity grows the builder to. It is set at construction and is
  /// public, so callers can raise it between attempts, for example inside beforeRetry.
  /// </summary>
  public int minCapacity;

  void UpdateMinCapacity()
  {
	minCapacity = ((this.str == null) ? 0 : this.str.Capacity);
  }

  /// <summary>
  /// Returns true only when it changed something, either by recreating a null builder or by raising
  /// its capacity to minCapacity.
  /// </summary>
  bool EnsureCapacity()
  {
	if (str == null)
	{
		str = new System.Text.StringBuilder(minCapacity);
		return true;
	}

	if (str.Capacity < minCapacity)
	{
		str.Capacity = minCapacity;
		return true;
	}
	
	return false;
  }
  
	public override string ToString(){
		return (str == null) ? null : str.ToString();
	}

  public static void CallWithRetry(System.Func<int> call,params RetryingStringBuilder[] builders)
  {
	CallWithRetry(call,()=>{},builders);
  }
  
  /// <summary>
  /// Repeats call while it returns ERROR_INSUFFICIENT_BUFFER. It stops when no builder could grow,
  /// because repeating the call would give the same result. The final code goes to
  /// Marshal.ThrowExceptionForHR, which throws for failure codes.
  /// </summary>
  public static void CallWithRetry(System.Func<int> call,Action beforeRetry,params RetryingStringBuilder[] builders)
  {
	int hr = HResult.S_OK;

	while(true) {
		hr = call();
		if (hr != HResult.ERROR_INSUFFICIENT_BUFFER)
			break;
		// Count enumerates the whole sequence, so EnsureCapacity runs on every builder, not just
		// the first that grows.
		if (builders.Where(x => x.EnsureCapacity()).Count() == 0)
			break;
		beforeRetry();
	}

	System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
  }

  public static System.Text.StringBuilder ToStringBuilder(RetryingStringBuilder builder)
  {
	return builder.str;
  }
}
