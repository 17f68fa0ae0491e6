// Stand-in for CCI (Microsoft.Cci): opcodes by their ECMA-335 numbers (two-byte opcodes as
// 0xFE00 | n, CCI's array pseudo-operations above them), and the naming options the tool uses.
using System;

namespace Microsoft.Cci
{
    /// <summary>
    /// Only a subset of the opcodes is named here, whereas CCI's enum names every IL opcode; a
    /// value cast from any other IL opcode still holds its number but has no name.
    /// </summary>
    public enum OperationCode
    {
        Nop = 0x00, Break = 0x01, Ldarg_0 = 0x02,
        Ldarg_S = 0x0E, Ldarga_S = 0x0F, Starg_S = 0x10, Ldloc_S = 0x11, Ldloca_S = 0x12, Stloc_S = 0x13,
        Ldc_I4_S = 0x1F, Ldc_I4 = 0x20, Ldc_I8 = 0x21, Ldc_R4 = 0x22, Ldc_R8 = 0x23,
        Jmp = 0x27, Call = 0x28, Calli = 0x29, Ret = 0x2A,
        Br_S = 0x2B, Brfalse_S = 0x2C, Brtrue_S = 0x2D, Beq_S = 0x2E, Bge_S = 0x2F, Bgt_S = 0x30, Ble_S = 0x31, Blt_S = 0x32,
        Bne_Un_S = 0x33, Bge_Un_S = 0x34, Bgt_Un_S = 0x35, Ble_Un_S = 0x36, Blt_Un_S = 0x37,
        Br = 0x38, Brfalse = 0x39, Brtrue = 0x3A, Beq = 0x3B, Bge = 0x3C, Bgt = 0x3D, Ble = 0x3E, Blt = 0x3F,
        Bne_Un = 0x40, Bge_Un = 0x41, Bgt_Un = 0x42, Ble_Un = 0x43, Blt_Un = 0x44, Switch = 0x45,
        Callvirt = 0x6F, Cpobj = 0x70, Ldobj = 0x71, Ldstr = 0x72, Newobj = 0x73, Castclass = 0x74, Isinst = 0x75, Unbox = 0x79,
        Ldfld = 0x7B, Ldflda = 0x7C, Stfld = 0x7D, Ldsfld = 0x7E, Ldsflda = 0x7F, Stsfld = 0x80, Stobj = 0x81,
        Box = 0x8C, Newarr = 0x8D, Ldelema = 0x8F, Ldelem = 0xA3, Stelem = 0xA4, Unbox_Any = 0xA5,
        Refanyval = 0xC2, Mkrefany = 0xC6, Ldtoken = 0xD0, Endfinally = 0xDC, Leave = 0xDD, Leave_S = 0xDE,
        Ldftn = 0xFE06, Ldvirtftn = 0xFE07, Ldarg = 0xFE09, Ldarga = 0xFE0A, Starg = 0xFE0B, Ldloc = 0xFE0C, Ldloca = 0xFE0D, Stloc = 0xFE0E,
        Localloc = 0xFE0F, Endfilter = 0xFE11, Unaligned_ = 0xFE12, Volatile_ = 0xFE13, Tail_ = 0xFE14, Initobj = 0xFE15,
        Constrained_ = 0xFE16, Cpblk = 0xFE17, Initblk = 0xFE18, No_ = 0xFE19, Rethrow = 0xFE1A, Sizeof = 0xFE1C,
        Array_Addr = 0x10000, Array_Create = 0x10001, Array_Create_WithLowerBound = 0x10002, Array_Get = 0x10003, Array_Set = 0x10004,
    }

    /// <summary>
    /// Empty in this stub, whereas CCI's enum names the primitive types.
    /// </summary>
    public enum PrimitiveTypeCode
    {
    }

    [Flags]
    public enum NameFormattingOptions
    {
        None = 0,
        UseReflectionStyleForNestedTypeNames = 1,
    }
}
