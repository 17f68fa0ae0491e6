// Stand-in for CCI (Microsoft.Cci.MutableCodeModel): properties and events, and a method's IL as a
// list of operations that can be changed and is written back into the Mono.Cecil method when its
// assembly is written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

namespace Microsoft.Cci.MutableCodeModel
{
    /// <summary>
    /// A read-only view over the Cecil property, made by the host, whereas CCI's mutable
    /// PropertyDefinition, like its EventDefinition, is a settable object with a public
    /// constructor.
    /// </summary>
    public class PropertyDefinition : IPropertyDefinition
    {
        private readonly MetadataReaderHost _host;
        private readonly Mono.Cecil.PropertyDefinition _definition;

        internal PropertyDefinition(MetadataReaderHost host, Mono.Cecil.PropertyDefinition definition)
        {
            _host = host;
            _definition = definition;
        }

        public ITypeDefinition ContainingTypeDefinition
        {
            get { return (ITypeDefinition)_host.TypeView(_definition.DeclaringType); }
        }

        public IEnumerable<ICustomAttribute> Attributes
        {
            get { return _definition.CustomAttributes.Select(a => (ICustomAttribute)new AttributeView(_host, a)); }
        }

        public IName Name
        {
            get { return NameTable.Instance.GetNameFor(_definition.Name); }
        }

        public IEnumerable<IParameterDefinition> Parameters
        {
            get { return _definition.Parameters.Select(p => (IParameterDefinition)new ParameterView(_host, p)); }
        }

        public IMethodReference Getter
        {
            get { return _host.MethodView(_definition.GetMethod); }
        }

        public IMethodReference Setter
        {
            get { return _host.MethodView(_definition.SetMethod); }
        }
    }

    public class EventDefinition : IEventDefinition
    {
        private readonly MetadataReaderHost _host;
        private readonly Mono.Cecil.EventDefinition _definition;

        internal EventDefinition(MetadataReaderHost host, Mono.Cecil.EventDefinition definition)
        {
            _host = host;
            _definition = definition;
        }

        public ITypeDefinition ContainingTypeDefinition
        {
            get { return (ITypeDefinition)_host.TypeView(_definition.DeclaringType); }
        }

        public IEnumerable<ICustomAttribute> Attributes
        {
            get { return _definition.CustomAttributes.Select(a => (ICustomAttribute)new AttributeView(_host, a)); }
        }

        public IName Name
        {
            get { return NameTable.Instance.GetNameFor(_definition.Name); }
        }

        public IMethodReference Adder
        {
            get { return _host.MethodView(_definition.AddMethod); }
        }

        public IMethodReference Remover
        {
            get { return _host.MethodView(_definition.RemoveMethod); }
        }
    }

    /// <summary>
    /// Reads an assembly anew, with the symbols of the reader when there is one, so that it can be
    /// changed apart from the assembly read before.
    /// </summary>
    public class MetadataDeepCopier
    {
        private readonly MetadataReaderHost _host;
        private readonly PdbReader _symbols;

        public MetadataDeepCopier(IMetadataHost host, PdbReader symbols)
        {
            _host = (MetadataReaderHost)host;
            _symbols = symbols;
        }

        public IAssembly Copy(IAssembly assembly)
        {
            var parameters = new ReaderParameters { AssemblyResolver = _host.Resolver, InMemory = true };
            if (_symbols != null)
            {
                parameters.ReadSymbols = true;
                parameters.SymbolStream = new MemoryStream(_symbols.Bytes);
            }
            // Rereads the file at the assembly's location, so changes held in memory and not yet
            // written are not carried over; CCI's copier copies the object model in memory.
            return new AssemblyView(_host, AssemblyDefinition.ReadAssembly(assembly.Location, parameters));
        }
    }

    /// <summary>
    /// The IL of a method as operations: branch targets as offsets (uint, uint[] for a switch), other
    /// operands as read. Changed and added operations are written back with their assembly.
    /// </summary>
    public class MethodBody
    {
        private static readonly Dictionary<int, OpCode> OpCodesByValue = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => (int)(ushort)o.Value);

        private readonly Mono.Cecil.Cil.MethodBody _body;

        public MethodBody(IMethodDefinition method)
        {
            MethodDefinition = method;
            MethodDefinition definition = ((MethodView)method).Definition;
            if (definition.HasBody)
            {
                _body = definition.Body;
                Operations = _body.Instructions.Select(i => (IOperation)new Operation(i)).ToList();
                ((AssemblyView)TypeHelper.GetDefiningUnit(method.ContainingTypeDefinition)).Host.OpenBodies.Add(this);
            }
        }

        public IMethodDefinition MethodDefinition { get; private set; }

        public List<IOperation> Operations { get; private set; }

        internal ModuleDefinition Module
        {
            get { return _body.Method.Module; }
        }

        /// <summary>
        /// Puts the operations back into the method, each added one after the one before it; branches
        /// are widened while the body changes, then narrowed again where they fit.
        /// </summary>
        internal void Write()
        {
            _body.SimplifyMacros();
            ILProcessor il = _body.GetILProcessor();
            Instruction previous = null;
            // Operations taken out of the list stay in the IL, and existing ones keep their old
            // place even if moved in the list, since only new operations are inserted; in CCI the
            // list itself is written as the body.
            foreach (Operation operation in Operations.Cast<Operation>())
            {
                Instruction instruction = operation.Instruction ?? Instruction.Create(OpCodes.Nop);
                if (operation.Instruction == null || operation.IsChanged)
                {
                    instruction.OpCode = OpCodesByValue[(int)operation.OperationCode];
                    instruction.Operand = operation.Value is IMethodDefinition ? Module.ImportReference(((MethodView)operation.Value).Definition) : operation.Value;
                }
                if (operation.Instruction == null)
                {
                    if (previous == null)
                    {
                        il.InsertBefore(_body.Instructions[0], instruction);
                    }
                    else
                    {
                        il.InsertAfter(previous, instruction);
                    }
                }
                previous = instruction;
            }
            _body.OptimizeMacros();
        }
    }

    public class Operation : IOperation
    {
        public Operation()
        {
        }

        internal Operation(Instruction instruction)
        {
            Instruction = instruction;
            OperationCode = _originalCode = (OperationCode)(ushort)instruction.OpCode.Value;
            Offset = (uint)instruction.Offset;
            // Every operation gets the one shared no-place location, whereas CCI's IL reader gives
            // each operation a location that carries its method and offset.
            Location = SourceDummy.PrimarySourceLocation;
            var target = instruction.Operand as Instruction;
            var targets = instruction.Operand as Instruction[];
            Value = _originalValue = target != null ? (uint)target.Offset : targets != null ? targets.Select(t => (uint)t.Offset).ToArray() : instruction.Operand;
        }

        private readonly OperationCode _originalCode;
        private readonly object _originalValue;

        internal Instruction Instruction { get; private set; }

        internal bool IsChanged
        {
            get { return OperationCode != _originalCode || !ReferenceEquals(Value, _originalValue); }
        }

        public ILocation Location { get; set; }

        public uint Offset { get; set; }

        public OperationCode OperationCode { get; set; }

        public object Value { get; set; }

        /// <summary>Takes over what the given operation holds; the intern factory is not used.</summary>
        public void Copy(IOperation operation, object internFactory)
        {
            Location = operation.Location;
            Offset = operation.Offset;
            OperationCode = operation.OperationCode;
            Value = operation.Value;
        }
    }
}
