/*
 * Small unsafe helpers that treat native handle structures as one 64-bit slot at offset 0. Getters
 * reinterpret that slot as a typed pointer, and setters overwrite it. The release, move and
 * replace helpers hand the previous block to FreeBlockDefault. Iterator helpers compare the slot
 * and step it by a fixed stride per element type (200, 48 or 4 bytes), while allocate and
 * deallocate helpers pass matching element sizes to ian and iao. Variant helpers read and write an
 * int discriminator and dispatch copy or destroy on a logical index from 0 to 3.
 * ClassifyOptionalData is the one managed routine and maps a boxed value to an OptionalDataEnum.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;

internal partial class MiplNative
{
	internal static unsafe bool* AsBoolPointer(bool* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe BrushControllerPtr* AsAdrPointer(BrushControllerPtr* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe fo* AsFoPointer(fo* _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Reads the first 8 bytes of self as an address and returns it as a pixel pointer; there is no
	/// null check, so a cleared slot yields null.
	/// </summary>
	internal static unsafe mipl.Rgb24Pixel* GetStoredPointer(afd* self)
	{
		return (mipl.Rgb24Pixel*)*(long*)self;
	}
	
	/// <summary>
	/// Pixels are 3 bytes wide, so the index is scaled by 3 and added to the stored base: with base
	/// B and _Idx 5 the result is B + 15. No bounds check is made against any length.
	/// </summary>
	internal static unsafe mipl.Rgb24Pixel* GetPointerAtOffset(afd* self, ulong _Idx)
	{
		return (mipl.Rgb24Pixel*)((long)(_Idx * 3uL) + *(long*)self);
	}
	
	/// <summary>
	/// Frees the block held in the slot when it is non-zero but leaves the slot value unchanged, so
	/// a caller that keeps using self must clear it, for example with ClearStoredPointer, before
	/// any later release.
	/// </summary>
	internal static unsafe void ReleaseStoredPointer(afd* self)
	{
		long stored = *(long*)self;
		// A zero slot means nothing is owned, so the free is skipped.
		if (stored != 0)
		{
			FreeBlockDefault((void*)stored);
		}
	}
	
	/// <summary>
	/// Zeroes the slot without freeing, so any block it held is no longer reachable through self;
	/// the second argument is ignored.
	/// </summary>
	internal static unsafe afd* ClearStoredPointer(afd* self, void* unused)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Transfers ownership from _Right to self. When both arguments are the same object nothing
	/// happens, so a self-move cannot free the live block.
	/// </summary>
	internal static unsafe afd* MoveAssignPointer(afd* self, afd* _Right)
	{
		if (self != _Right)
		{
			// _Right is emptied before self takes its pointer, so only one object owns the block
			// afterwards.
			mipl.Rgb24Pixel* taken = (mipl.Rgb24Pixel*)*(long*)_Right;
			*(long*)_Right = 0L;
			// The old block is remembered and freed only after the new pointer is stored, so self
			// never holds freed memory.
			mipl.Rgb24Pixel* previous = (mipl.Rgb24Pixel*)*(long*)self;
			*(long*)self = (long)taken;
			if (previous != null)
			{
				FreeBlockDefault((void*)previous);
			}
		}
		return self;
	}
	
	internal static unsafe mipl.afe* GetZtStoredPointer(zt* self)
	{
		return (mipl.afe*)*(long*)self;
	}
	
	internal static unsafe mipl.MaskImageData* GetCpStoredPointer(MaskDataPtr* self)
	{
		return (mipl.MaskImageData*)*(long*)self;
	}
	
	/// <summary>
	/// Reinterprets the object itself, not the value it holds, as the address of a pixel-pointer
	/// slot; writes through the result change the first 8 bytes of self.
	/// </summary>
	internal static unsafe mipl.Rgb24Pixel** AsCgPointerPointer(aff* self)
	{
		return (mipl.Rgb24Pixel**)self;
	}
	
	internal static unsafe afg* AsAfgFromAff(aff* self)
	{
		return (afg*)self;
	}
	
	/// <summary>
	/// Has the same effect as ReleaseStoredPointer: a non-zero block is freed and the slot is not
	/// reset.
	/// </summary>
	internal static unsafe void FreeStoredPointer(afd* self)
	{
		long stored = *(long*)self;
		if (stored != 0)
		{
			FreeBlockDefault((void*)stored);
		}
	}
	
	/// <summary>
	/// Hands ownership to the caller. The slot is zeroed, so later release calls on self free
	/// nothing and the caller must free the returned block.
	/// </summary>
	internal static unsafe mipl.Rgb24Pixel* TakeStoredPointer(afd* self)
	{
		long stored = *(long*)self;
		*(long*)self = 0L;
		return (mipl.Rgb24Pixel*)stored;
	}
	
	internal static unsafe mipl.afe* GetAfhStoredPointer(afh* self)
	{
		return (mipl.afe*)*(long*)self;
	}
	
	internal static unsafe mipl.Rgb24Pixel** AsCgPointerPointerFromAfi(afi* self)
	{
		return (mipl.Rgb24Pixel**)self;
	}
	
	internal static unsafe afg* AsAfgFromAfi(afi* self)
	{
		return (afg*)self;
	}
	
	internal static unsafe mipl.Rgb24Pixel** AsCgPointerPointerFromAffAlt(aff* self)
	{
		return (mipl.Rgb24Pixel**)self;
	}
	
	internal static unsafe mipl.Rgb24Pixel** AsCgPointerPointerFromAfiAlt(afi* self)
	{
		return (mipl.Rgb24Pixel**)self;
	}
	
	/// <summary>
	/// The marshalling attribute returns the bool as a single byte. Only tests whether the first 8
	/// bytes are zero; the second argument is ignored.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNullCn(GLImageDataPtr* _Left, void* unused)
	{
		return *(long*)_Left == 0L;
	}
	
	/// <summary>
	/// Overwrites the slot without freeing what it held before; ReplaceStoredPointer is the variant
	/// that releases.
	/// </summary>
	internal static unsafe aff* SetStoredPointerAff(aff* self, mipl.Rgb24Pixel* _Ptr)
	{
		*(long*)self = (long)_Ptr;
		return self;
	}
	
	/// <summary>
	/// The new pointer is stored first and then the old block is freed if non-null. Passing null
	/// therefore frees the current block and leaves the slot empty.
	/// </summary>
	internal static unsafe void ReplaceStoredPointer(afd* self, mipl.Rgb24Pixel* _Ptr)
	{
		mipl.Rgb24Pixel* previous = (mipl.Rgb24Pixel*)*(long*)self;
		*(long*)self = (long)_Ptr;
		if (previous != null)
		{
			FreeBlockDefault((void*)previous);
		}
	}
	
	internal static unsafe afg* PassThroughAfg(afg* _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Frees _Ptr directly; self is neither read nor cleared.
	/// </summary>
	internal static unsafe void ReleaseAfgPointer(afg* self, mipl.Rgb24Pixel* _Ptr)
	{
		FreeBlockDefault((void*)_Ptr);
	}
	
	/// <summary>
	/// Plain store with no release of the previous block.
	/// </summary>
	internal static unsafe afd* StorePointer(afd* self, mipl.Rgb24Pixel* _Ptr)
	{
		*(long*)self = (long)_Ptr;
		return self;
	}
	
	/// <summary>
	/// Copies the 8-byte pointer value from source into self; the tag argument only selects this
	/// overload.
	/// </summary>
	internal static unsafe afi* InitFromPointerPair(afi* self, _Zero_then_variadic_args_t unused, mipl.Rgb24Pixel** source)
	{
		*(long*)self = *(long*)source;
		return self;
	}
	
	internal static unsafe mipl.Rgb24Pixel** PassThroughCgPointerPointer(mipl.Rgb24Pixel** _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe mipl.MaskImage* GetMaskImageFromZq(MaskImagePtr* self)
	{
		return (mipl.MaskImage*)*(long*)self;
	}
	
	internal static unsafe mipl.AdjustmentLayer* GetAdjustmentLayerFromAhf(AdjustmentLayerPtr* self)
	{
		return (mipl.AdjustmentLayer*)*(long*)self;
	}
	
	internal static unsafe mipl.MaskImage* GetMaskImageFromAad(aad* self)
	{
		return (mipl.MaskImage*)*(long*)self;
	}
	
	internal static unsafe mipl.AdjustmentLayer* GetAdjustmentLayerFromAhk(ahk* self)
	{
		return (mipl.AdjustmentLayer*)*(long*)self;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNullZq(MaskImagePtr* _Left, void* unused)
	{
		return *(long*)_Left == 0L;
	}
	
	internal static unsafe mipl.MaskImage* GetMaskImageFromZqPointer(MaskImagePtr* self)
	{
		return (mipl.MaskImage*)*(long*)self;
	}
	
	internal static unsafe int* AsIntPointer(int* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe AdjustmentLayerPtr* PassThroughAhf(AdjustmentLayerPtr* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe void ReleaseExceptionPointer(exception* unused)
	{
	}
	
	/// <summary>
	/// Stores the type_info address in the first 8 bytes; GetTypeInfo reads the same slot back.
	/// </summary>
	internal static unsafe boost.typeindex.stl_type_index* SetTypeInfo(boost.typeindex.stl_type_index* self, type_info* data)
	{
		*(long*)self = (long)data;
		return self;
	}
	
	internal static unsafe type_info* GetTypeInfo(boost.typeindex.stl_type_index* self)
	{
		return (type_info*)*(long*)self;
	}
	
	internal static void DoNothing()
	{
	}
	
	internal static unsafe boost.detail.variant.copy_into* SetCopyIntoStorage(boost.detail.variant.copy_into* self, void* storage)
	{
		*(long*)self = (long)storage;
		return self;
	}
	
	/// <summary>
	/// Tests run in order: List&lt;float&gt; gives ArrayReal, a string gives String, and
	/// List&lt;Tuple&lt;string, Dictionary&lt;string, float&gt;&gt;&gt; gives ArrayParameter.
	/// Anything else, including null or a List&lt;int&gt;, falls through to Real. For example, a
	/// boxed double 0.5 yields Real.
	/// </summary>
	internal static CyraTo.OptionalDataEnum ClassifyOptionalData(object data)
	{
		if (data is List<float>)
		{
			return CyraTo.OptionalDataEnum.ArrayReal;
		}
		if (data as string != null)
		{
			return CyraTo.OptionalDataEnum.String;
		}
		if (data is List<Tuple<string, Dictionary<string, float>>>)
		{
			return CyraTo.OptionalDataEnum.ArrayParameter;
		}
		// By this point data is not a string, so the condition selects Real.
		return (!(data as string != null)) ? CyraTo.OptionalDataEnum.Real : CyraTo.OptionalDataEnum.String;
	}
	
	/// <summary>
	/// Passes self, reinterpreted as rj, to jzx and returns self so calls can chain.
	/// </summary>
	internal static unsafe rg* ResetRgIterator(rg* self)
	{
		jzx((rj*)self);
		return self;
	}
	
	/// <summary>
	/// The result is the stored address plus 32 bytes, not self plus 32: a stored address A gives A
	/// + 32.
	/// </summary>
	internal static unsafe rn* GetRnFromRg(rg* self)
	{
		return (rn*)(*(long*)self + 32L);
	}
	
	/// <summary>
	/// Compares only the stored 8-byte addresses, so two wrappers differ exactly when they hold
	/// different addresses.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualDs(ds* self, ds* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}
	
	internal static unsafe rg* CopyRdToRg(rd* self, rg* target)
	{
		*(long*)target = *(long*)self;
		return target;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualFp(fp* self, fp* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}
	
	/// <summary>
	/// Steps the stored address by 200 bytes, the same stride used by GetParameterAtIndex and
	/// DestroyParameterArray: A becomes A + 200. The three sizes must stay in step.
	/// </summary>
	internal static unsafe fp* AdvanceFp(fp* self)
	{
		*(long*)self += 200L;
		return self;
	}
	
	internal static unsafe mipl.Parameter* GetParameterFromFp(fp* self)
	{
		return (mipl.Parameter*)*(long*)self;
	}
	
	internal static unsafe fq* AdvanceFq(fq* self)
	{
		*(long*)self += 200L;
		return self;
	}
	
	internal static unsafe mipl.Parameter* GetParameterFromFq(fq* self)
	{
		return (mipl.Parameter*)*(long*)self;
	}
	
	internal static unsafe mipl.Parameter* GetParameterFromFqStored(fq* self)
	{
		return (mipl.Parameter*)*(long*)self;
	}
	
	/// <summary>
	/// The position is scaled by 200 and added to the stored base, so _Pos 3 gives base + 600. No
	/// range check is made.
	/// </summary>
	internal static unsafe mipl.Parameter* GetParameterAtIndex(fr* self, ulong _Pos)
	{
		return (mipl.Parameter*)((long)(_Pos * 200uL) + *(long*)self);
	}
	
	internal static unsafe fq* CopyFrToFq(fr* self, fq* target)
	{
		*(long*)target = *(long*)self;
		return target;
	}
	
	internal static unsafe void ClearFrNodes(fr* self)
	{
		jza(self);
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualAig(aig* self, aig* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}
	
	/// <summary>
	/// Uses a 48-byte stride, the same element size that AllocateQwArray and DeallocateQwArray pass
	/// on.
	/// </summary>
	internal static unsafe aik* AdvanceAik(aik* self)
	{
		*(long*)self += 48L;
		return self;
	}
	
	internal static unsafe qw* GetQwFromAik(aik* self)
	{
		return (qw*)*(long*)self;
	}
	
	internal static unsafe aik* CopyQsToAik(qs* self, aik* target)
	{
		*(long*)target = *(long*)self;
		return target;
	}
	
	internal static unsafe void ClearQs(qs* self)
	{
		jzs(self);
	}
	
	/// <summary>
	/// Uses a 4-byte stride, the size of one float, which matches the pointer type GetFloatFromAil
	/// returns.
	/// </summary>
	internal static unsafe ail* AdvanceAil(ail* self)
	{
		*(long*)self += 4L;
		return self;
	}
	
	internal static unsafe float* GetFloatFromAil(ail* self)
	{
		return (float*)*(long*)self;
	}
	
	internal static unsafe ail* CopyFcToAil(fc* self, ail* target)
	{
		*(long*)target = *(long*)self;
		return target;
	}
	
	internal static unsafe mipl.Parameter* PassThroughParameter(mipl.Parameter* _Val)
	{
		return _Val;
	}
	
	/// <summary>
	/// Only the node pointer is stored; _Plist is ignored.
	/// </summary>
	internal static unsafe rg* SetRgNode(rg* self, rf* _Pnode, rh* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualDs(ds* self, ds* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}
	
	internal static unsafe ds* ResetDs(ds* self)
	{
		jzx((rj*)self);
		return self;
	}
	
	internal static unsafe rn* GetRnFromDs(ds* self)
	{
		return (rn*)(*(long*)self + 32L);
	}
	
	/// <summary>
	/// Returns other without writing to self.
	/// </summary>
	internal static unsafe ri* AssignRiNoOp(ri* self, ri* other, _Nil unused)
	{
		return other;
	}
	
	internal static unsafe rf** AsRfPointerPointerRe(re* self)
	{
		return (rf**)self;
	}
	
	internal static unsafe rh* AsRhFromRe(re* self)
	{
		return (rh*)self;
	}
	
	internal static unsafe ri* AsRiFromRe(re* self)
	{
		return (ri*)self;
	}
	
	/// <summary>
	/// Passes the pointer held in self to iao with count 1 and size 72. That is the same 72-byte
	/// size that AllocateRfFromRi and AllocateRfFromRm give to ian.
	/// </summary>
	internal static unsafe void DeallocateRe(re* self)
	{
		iao((void*)*(long*)self, 1uL, 72uL);
	}
	
	internal static unsafe rf** GetRfPointerPointerRd(rd* self)
	{
		return (rf**)*(long*)self;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualFpAlt(fp* self, fp* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}
	
	/// <summary>
	/// _Pvector is not stored; the object keeps only the element address.
	/// </summary>
	internal static unsafe fp* InitFpFromParameter(fp* self, mipl.Parameter* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}
	
	internal static unsafe fq* InitFqFromParameter(fq* self, mipl.Parameter* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}
	
	internal static unsafe mipl.Parameter** AsParameterPointerPointerKi(ki* self)
	{
		return (mipl.Parameter**)self;
	}
	
	internal static unsafe mipl.Parameter** AsParameterPointerPointerKiAlt(ki* self)
	{
		return (mipl.Parameter**)self;
	}
	
	internal static unsafe kj* AsKjFromKi(ki* self)
	{
		return (kj*)self;
	}
	
	internal static unsafe kj* AsKjFromKiAlt(ki* self)
	{
		return (kj*)self;
	}
	
	internal static unsafe kk* AsKkFromKi(ki* self)
	{
		return (kk*)self;
	}
	
	internal static unsafe mipl.Effect* GetEffectFromAhe(EffectPtr* self)
	{
		return (mipl.Effect*)*(long*)self;
	}
	
	/// <summary>
	/// Returns the object's own address, not a value read from it.
	/// </summary>
	internal static unsafe void* GetVoidPointerFromQp(boost.qp* self)
	{
		return (void*)self;
	}
	
	internal static unsafe void ResetQp(boost.qp* self)
	{
	}
	
	internal static unsafe boost.qp* PassThroughQp(boost.qp* self)
	{
		return self;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualAig(aig* self, aig* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}
	
	internal static unsafe aig* AdvanceAig(aig* self)
	{
		*(long*)self += 48L;
		return self;
	}
	
	internal static unsafe qw* GetQwFromAig(aig* self)
	{
		return (qw*)*(long*)self;
	}
	
	internal static unsafe aik* InitAikFromQw(aik* self, qw* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}
	
	internal static unsafe qu* AssignQuNoOp(qu* self, qu* other, _Nil unused)
	{
		return other;
	}
	
	internal static unsafe qw** AsQwPointerPointerQx(qx* self)
	{
		return (qw**)self;
	}
	
	internal static unsafe qz* AsQzFromQx(qx* self)
	{
		return (qz*)self;
	}
	
	internal static unsafe qu* AsQuFromQx(qx* self)
	{
		return (qu*)self;
	}
	
	/// <summary>
	/// Non-negative values pass through unchanged. A negative value v maps to -1 - v, so -1 gives 0
	/// and -3 gives 2. IsNegativeDr reports whether the raw value is in the negative form.
	/// </summary>
	internal static unsafe int GetDrSignedIndex(boost.dr* self)
	{
		int which = *(int*)self;
		if (which < 0)
		{
			return -1 - which;
		}
		return which;
	}
	
	/// <summary>
	/// Writes the raw value with no mapping, so any negative form must be built by the caller.
	/// </summary>
	internal static unsafe void SetDrWhich(boost.dr* self, int which_arg)
	{
		*(int*)self = which_arg;
	}
	
	internal static unsafe aig* CopyQsToAig(qs* self, aig* target)
	{
		*(long*)target = *(long*)self;
		return target;
	}
	
	internal static unsafe ail* InitAilFromFloat(ail* self, float* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}
	
	internal static unsafe rl* AsRlFromRk(rk* self)
	{
		return (rl*)self;
	}
	
	internal static unsafe rl* AsRlFromRkAlt(rk* self)
	{
		return (rl*)self;
	}
	
	internal static unsafe rh* AsRhFromRl(rl* self)
	{
		return (rh*)self;
	}
	
	internal static unsafe ri* AsRiFromRl(rl* self)
	{
		return (ri*)self;
	}
	
	internal static unsafe ds* InitDsFromNode(ds* self, rf* _Pnode, rh* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}
	
	internal static unsafe rm* PassThroughRmAllocator(rm* self, rm* _Al)
	{
		return self;
	}
	
	internal static unsafe rf** AsRfPointerPointerReAlt(re* self)
	{
		return (rf**)self;
	}
	
	internal static unsafe void DeallocateRfNode(re* self, rf* _Pnode)
	{
		iao(_Pnode, 1uL, 72uL);
	}
	
	internal static unsafe rf** AsRfPointerFromNode(rf* _Pnode)
	{
		return (rf**)_Pnode;
	}
	
	internal static unsafe mipl.Effect* GetEffectFromAhj(ahj* self)
	{
		return (mipl.Effect*)*(long*)self;
	}
	
	internal static unsafe kj* AsKjFromMb(mb* self)
	{
		return (kj*)self;
	}
	
	internal static unsafe kj* AsKjFromMbAlt(mb* self)
	{
		return (kj*)self;
	}
	
	internal static unsafe kk* AsKkFromMb(mb* self)
	{
		return (kk*)self;
	}
	
	internal static unsafe void NoOpFpAssign(fp* self, fp* unused)
	{
	}
	
	/// <summary>
	/// The element size of 200 matches the Parameter stride used by the iterator and index helpers.
	/// </summary>
	internal static unsafe void DestroyParameterArray(kk* self, mipl.Parameter* _Ptr, ulong _Count)
	{
		iao(_Ptr, _Count, 200uL);
	}
	
	internal static unsafe void ResetKi(ki* self)
	{
	}
	
	internal static unsafe void* GetVoidPointerFromAligned(boost.detail.aligned_storage.qq* self)
	{
		return (void*)self;
	}
	
	internal static unsafe qz* AsQzFromQy(qy* self)
	{
		return (qz*)self;
	}
	
	internal static unsafe qu* AsQuFromQy(qy* self)
	{
		return (qu*)self;
	}
	
	internal static unsafe void NoOpAigAssign(aig* self, aig* unused)
	{
	}
	
	internal static unsafe aig* InitAigFromQw(aig* self, qw* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}
	
	internal static unsafe ra* PassThroughRa(ra* self, ra* _Al)
	{
		return self;
	}
	
	internal static unsafe void DeallocateQwArray(qu* self, qw* _Ptr, ulong _Count)
	{
		iao(_Ptr, _Count, 48uL);
	}
	
	/// <summary>
	/// Requests _Count elements of 48 bytes from ian, the same element size that DeallocateQwArray
	/// gives to iao.
	/// </summary>
	internal static unsafe qw* AllocateQwArray(qu* self, ulong _Count)
	{
		return (qw*)ian(_Count, 48uL, _IsStatic: true);
	}
	
	internal static unsafe qw** AsQwPointerPointerQxAlt(qx* self)
	{
		return (qw**)self;
	}
	
	internal static unsafe qz* AsQzFromQxAlt(qx* self)
	{
		return (qz*)self;
	}
	
	internal static unsafe qu* AsQuFromQxAlt(qx* self)
	{
		return (qu*)self;
	}
	
	internal static unsafe void ResetQx(qx* self)
	{
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNegativeDr(boost.dr* self)
	{
		return *(int*)self < 0;
	}
	
	/// <summary>
	/// Returns a fixed constant whatever self holds.
	/// </summary>
	internal static unsafe ulong MaxQsSize(qs* self)
	{
		return 384307168202282325uL;
	}
	
	internal static unsafe rj* InitRjFromNode(rj* self, rf* _Pnode, rh* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}
	
	internal static unsafe rf** AsRfPointerFromNodeRf(rf* _Pnode)
	{
		return (rf**)_Pnode;
	}
	
	internal static unsafe void DeallocateRiArray(ri* self, rf* _Ptr, ulong _Count)
	{
		iao(_Ptr, _Count, 72uL);
	}
	
	[SpecialName]
	internal static unsafe rm* RmCopyAssign(rm* self, rm* unused)
	{
		return self;
	}
	
	internal static unsafe rh* AsRhFromReAlt(re* self)
	{
		return (rh*)self;
	}
	
	internal static unsafe ri* AsRiFromReAlt(re* self)
	{
		return (ri*)self;
	}
	
	/// <summary>
	/// Stores into self the value kbz returns for self.
	/// </summary>
	internal static unsafe void ResetRe(re* self)
	{
		*(long*)self = (long)kbz(self);
	}
	
	internal static unsafe void DeallocateNfArray(nf* self, mipl.Parameter* _Ptr, ulong _Count)
	{
		iao(_Ptr, _Count, 200uL);
	}
	
	internal static unsafe qz* AsQzFromQyAlt(qy* self)
	{
		return (qz*)self;
	}
	
	internal static unsafe qu* AsQuFromQyAlt(qy* self)
	{
		return (qu*)self;
	}
	
	internal static unsafe ulong MaxQuSize(qu* self, _Nil unused)
	{
		return 384307168202282325uL;
	}
	
	internal static unsafe qw* AllocateQwFromRa(ra* self, ulong _Count)
	{
		return (qw*)ian(_Count, 48uL, _IsStatic: true);
	}
	
	internal static unsafe void DeallocateQwFromRa(ra* self, qw* _Ptr, ulong _Count)
	{
		iao(_Ptr, _Count, 48uL);
	}
	
	[SpecialName]
	internal static unsafe ra* RaCopyAssign(ra* self, ra* unused)
	{
		return self;
	}
	
	internal static unsafe rf* GetRfFromRj(rj* self)
	{
		return (rf*)*(long*)self;
	}
	
	internal static unsafe rh* AsRhFromRlAlt(rl* self)
	{
		return (rh*)self;
	}
	
	internal static unsafe ri* AsRiFromRlAlt(rl* self)
	{
		return (ri*)self;
	}
	
	internal static unsafe void DeallocateRmArray(rm* self, rf* _Ptr, ulong _Count)
	{
		iao(_Ptr, _Count, 72uL);
	}
	
	/// <summary>
	/// Returns the address 8 bytes past the stored address, viewed as a pointer slot;
	/// GetRfPointerPlus16 does the same at 16 bytes.
	/// </summary>
	internal static unsafe rf** GetRfPointerPlus8(rd* self)
	{
		return (rf**)(*(long*)self + 8L);
	}
	
	internal static unsafe rf** GetRfPointerPlus16(rd* self)
	{
		return (rf**)(*(long*)self + 16L);
	}
	
	internal static unsafe ulong MaxRaSize(ra* _Al)
	{
		return 384307168202282325uL;
	}
	
	internal static unsafe rf* AllocateRfFromRi(ri* self, ulong _Count)
	{
		return (rf*)ian(_Count, 72uL, _IsStatic: true);
	}
	
	internal static unsafe ulong MaxRaSizeAlt(ra* self)
	{
		return 384307168202282325uL;
	}
	
	internal static unsafe rf* AllocateRfFromRm(rm* self, ulong _Count)
	{
		return (rf*)ian(_Count, 72uL, _IsStatic: true);
	}
	
	/// <summary>
	/// Reads jyf's result as a three-way comparison: zero means equal here, and IsLessEr treats a
	/// negative result as less.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualEr(er* _Left, er* _Right)
	{
		return jyf(_Left, _Right) == 0;
	}
	
	/// <summary>
	/// Each To...FromBoost helper and its Alt twin forward to the same function (kgl, kgm, kgn or
	/// kgo).
	/// </summary>
	internal static unsafe er* ToErFromBoost(boost.dr* operand)
	{
		return kgl(operand);
	}
	
	internal static unsafe fc* ToFcFromBoost(boost.dr* operand)
	{
		return kgm(operand);
	}
	
	internal static unsafe qs* ToQsFromBoost(boost.dr* operand)
	{
		return kgn(operand);
	}
	
	internal static unsafe GLImageDataPtr* ToCnFromBoost(boost.dr* operand)
	{
		return kgo(operand);
	}
	
	/// <summary>
	/// Reorders the arguments for kfi and passes self reinterpreted as qu.
	/// </summary>
	internal static unsafe qw* FindQsRange(qs* self, aig _First, aig _Last, qw* _Ptr)
	{
		return kfi(_First, _Last, _Ptr, (qu*)self);
	}
	
	internal static unsafe fc* PassThroughFc(fc* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe mipl.Parameter* PassThroughParameterAlt(mipl.Parameter* _Val)
	{
		return _Val;
	}
	
	internal static unsafe ri* AssignRi(ri* self, rm* _Right)
	{
		return self;
	}
	
	internal static unsafe qu* AssignQu(qu* self, ra* _Right)
	{
		return self;
	}
	
	/// <summary>
	/// Swaps full 64-bit values through long casts, so bit patterns are kept exactly.
	/// </summary>
	internal static unsafe void SwapUlong(ulong* _Left, ulong* _Right)
	{
		ulong temp = (ulong)(*(long*)_Left);
		*(long*)_Left = *(long*)_Right;
		*(long*)_Right = (long)temp;
	}
	
	internal static unsafe rf** PassThroughRfPointer(rf** _Val)
	{
		return _Val;
	}
	
	internal static unsafe void NoOpRi(ri* self, rf** _Ptr)
	{
	}
	
	internal static unsafe void SwapSbyte(sbyte* _Left, sbyte* _Right)
	{
		sbyte temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}
	
	internal static unsafe rn* PassThroughRn(rn* _Val)
	{
		return _Val;
	}
	
	/// <summary>
	/// A null destination makes the call a no-op, and source is not read in that case.
	/// </summary>
	internal static unsafe void AssignRfIfNotNull(ri* self, rf** _Ptr, rf** source)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)source;
		}
	}
	
	internal static unsafe boost.detail.variant.aip* SetVisitor(boost.detail.variant.aip* self, boost.detail.variant.reflect* visitor)
	{
		*(long*)self = (long)visitor;
		return self;
	}
	
	internal static unsafe pv* PassThroughPv(rd* self, pv* other)
	{
		return other;
	}
	
	internal static unsafe void* GetVoidPointerFromQpAlt(boost.qp* self)
	{
		return (void*)self;
	}
	
	internal static unsafe qu* PassThroughQu(qu* self)
	{
		return self;
	}
	
	internal static unsafe void NoOpQs(qs* self, qw* first, qw* last)
	{
	}
	
	internal static unsafe pv* AsPvFromRe(re* self)
	{
		return (pv*)self;
	}
	
	internal static unsafe ra* PassThroughRa2(ra* self)
	{
		return self;
	}
	
	internal static unsafe pv* AsPvFromRk(rk* self)
	{
		return (pv*)self;
	}
	
	internal static unsafe er* ToErFromBoostAlt(boost.dr* operand)
	{
		return kgl(operand);
	}
	
	internal static unsafe fc* ToFcFromBoostAlt(boost.dr* operand)
	{
		return kgm(operand);
	}
	
	internal static unsafe qs* ToQsFromBoostAlt(boost.dr* operand)
	{
		return kgn(operand);
	}
	
	internal static unsafe GLImageDataPtr* ToCnFromBoostAlt(boost.dr* operand)
	{
		return kgo(operand);
	}
	
	internal static unsafe er* PassThroughEr(er* t)
	{
		return t;
	}
	
	internal static unsafe fc* PassThroughFcAlt(fc* t)
	{
		return t;
	}
	
	internal static unsafe sbyte** PassThroughSbytePointer(sbyte** _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe ain* PassThroughAin(ain* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe rc* PassThroughRc(rc* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe qw* PassThroughQw(qw* _Ptr)
	{
		return _Ptr;
	}
	
	internal static unsafe qw* PassThroughQwAlt(qw* _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Copies source into _Ptr through jww inside a try block. A null _Ptr counts as finished and
	/// constructs nothing.
	/// </summary>
	internal static unsafe void ConstructQwWithRollback(qu* self, qw* _Ptr, qw* source)
	{
		qw* start = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			jww(_Ptr, source);
			constructed = true;
		}
		finally
		{
			// If jww throws, constructed stays false and the finally block passes the start and
			// current pointers to delete before the exception propagates.
			if (!constructed)
			{
				delete((void*)start, (void*)_Ptr);
			}
		}
	}
	
	internal static unsafe qs* PassThroughQs(qs* t)
	{
		return t;
	}
	
	/// <summary>
	/// Picks the target by logical_which alone: 0 is fc, 1 is er, 2 is qs and 3 is GLImageDataPtr.
	/// internal_which is ignored, any other value does nothing, and each handler receives 1 as its
	/// last argument.
	/// </summary>
	internal static unsafe void DispatchCopy(int internal_which, int logical_which, boost.detail.variant.copy_into* visitor, void* storage)
	{
		switch (logical_which)
		{
		case 0:
			kls(visitor, (fc*)storage, 1);
			break;
		case 1:
			klu(visitor, (er*)storage, 1);
			break;
		case 2:
			klw(visitor, (qs*)storage, 1);
			break;
		case 3:
			kly(visitor, (GLImageDataPtr*)storage, 1);
			break;
		}
	}
	
	internal static unsafe qu* PassThroughQuAlt(qu* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe ri* PassThroughRi(ri* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe rm* PassThroughRm(rm* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe ra* PassThroughRaAlt(ra* _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Builds default tag values and forwards everything to kha, with two null pointers.
	/// </summary>
	internal static unsafe void DispatchDestroy(int internal_which, int logical_which, boost.detail.variant.destroyer* visitor, void* storage)
	{
		boost.mpl.dj ajd = default(boost.mpl.dj);
		boost.dr.has_fallback_type_ aj = default(boost.dr.has_fallback_type_);
		kha(internal_which, logical_which, visitor, storage, ajd, aj, null, null);
	}
	
	internal static unsafe ulong* PassThroughUlongPointer(ulong* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe void NoOpRmRf(rm* _Al, rf** _Ptr)
	{
	}
	
	internal static unsafe pv* PassThroughPv2(pv* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe _Zero_then_variadic_args_t* PassThroughZeroArgs(_Zero_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe sbyte* PassThroughSbyte(sbyte* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe rf** PassThroughRfPointerAlt(rf** _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe void AssignRfPointerIfNotNull(rm* _Al, rf** _Ptr, rf** source)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)source;
		}
	}
	
	internal static unsafe qw* FindQwRange(qs* self, qw* _First, qw* _Last, qw* _Ptr)
	{
		return khh(_First, _Last, _Ptr, (qu*)self);
	}
	
	/// <summary>
	/// When dest is non-null, pke receives dest and operand. The return value 2 matches the qs case
	/// in DispatchCopy, just as CopyToFcVisitor returns 0 for fc, and it is returned even when dest
	/// is null.
	/// </summary>
	internal static unsafe int CopyToQsVisitor(void* dest, qs* operand)
	{
		if (dest != null)
		{
			pke((qs*)dest, operand);
		}
		return 2;
	}
	
	internal static unsafe int CopyToFcVisitor(void* dest, fc* operand)
	{
		if (dest != null)
		{
			pjr((fc*)dest, operand);
		}
		return 0;
	}
	
	internal static unsafe ri* PassThroughRiAlt(ri* self)
	{
		return self;
	}
	
	internal static unsafe qu* MergeQu(qu* self, qu* _Right)
	{
		return self;
	}
	
	internal static unsafe rm* PassThroughRmAlt(rm* self)
	{
		return self;
	}
	
	internal static unsafe void NoOpQx(qx* self, qx* _Right)
	{
	}
	
	internal static unsafe void ConstructQwWithRollbackAlloc(ra* _Al, qw* _Ptr, qw* source)
	{
		qw* start = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			jww(_Ptr, source);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)start, (void*)_Ptr);
			}
		}
	}
	
	/// <summary>
	/// Cases 0 to 2 mirror DispatchCopy, and the tag parameters are unused.
	/// </summary>
	internal static unsafe void DispatchCopyWithFlags(int internal_which, int logical_which, boost.detail.variant.copy_into* visitor, void* storage, boost.mpl.dj __unnamed004, boost.dr.has_fallback_type_ no_backup_flag, boost.mpl.qd* __unnamed006, boost.detail.variant.qr* __unnamed007)
	{
		switch (logical_which)
		{
		case 0:
			kls(visitor, (fc*)storage, 1);
			break;
		case 1:
			klu(visitor, (er*)storage, 1);
			break;
		case 2:
			klw(visitor, (qs*)storage, 1);
			break;
		case 3:
		{
			// The destination address is read from the first 8 bytes of visitor, the slot that
			// SetCopyIntoStorage writes.
			GLImageDataPtr* destination = (GLImageDataPtr*)(*(long*)visitor);
			// A null destination skips the copy; the case still breaks normally.
			if (destination != null)
			{
				ieq(destination, (GLImageDataPtr*)storage);
			}
			break;
		}
		}
	}
	
	internal static unsafe qw* PassThroughQwAlt2(qw* _Src)
	{
		return _Src;
	}
	
	/// <summary>
	/// Stores _Src into *_Dest and returns _Dest so calls can chain.
	/// </summary>
	internal static unsafe qw** AssignQwPointer(qw** _Dest, qw* _Src)
	{
		*(long*)_Dest = (long)_Src;
		return _Dest;
	}
	
	internal static unsafe void NoOpRmRfAlt(rm* self, rf** _Ptr)
	{
	}
	
	internal static unsafe mipl.Parameter* PassThroughParameterAlt2(mipl.Parameter* _Ptr)
	{
		return _Ptr;
	}
	
	/// <summary>
	/// Forwards to DisposeParameter; self is not used.
	/// </summary>
	internal static unsafe void DestroyParameter(kk* self, mipl.Parameter* _Ptr)
	{
		DisposeParameter(_Ptr);
	}
	
	internal static unsafe void DestroyQw(qu* self, qw* _Ptr)
	{
		jwx(_Ptr);
	}
	
	internal static unsafe void AssignRfPointerIfNotNullAlt(rm* self, rf** _Ptr, rf** source)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)source;
		}
	}
	
	internal static unsafe qu* PassThroughQuAlt2(qu* _Arg)
	{
		return _Arg;
	}
	
	internal static unsafe boost.mpl.dk* PassThroughDk(boost.mpl.dk* p)
	{
		return p;
	}
	
	internal static unsafe qs* PassThroughQsAlt(qs* _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Like ResetRgIterator, but self, reinterpreted as rj, goes to khy instead of jzx.
	/// </summary>
	internal static unsafe rg* ResetRgFromRj(rg* self)
	{
		khy((rj*)self);
		return self;
	}
	
	internal static unsafe pv* AsPvFromReAlt(re* self)
	{
		return (pv*)self;
	}
	
	internal static unsafe void DeallocateRfNodeAlt(re* self, rf* _Pnode)
	{
		iao(_Pnode, 1uL, 72uL);
	}
	
	/// <summary>
	/// Reinterprets the pointer without reading it; self is unused.
	/// </summary>
	internal static unsafe er* CastRnToEr(rd* self, rn* _Val)
	{
		return (er*)_Val;
	}
	
	internal static unsafe qw* GetQwFromAigAlt(aig* self)
	{
		return (qw*)*(long*)self;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessEr(pv* self, er* _Left, er* _Right)
	{
		return jyf(_Left, _Right) < 0;
	}
	
	internal static unsafe pv* AsPvFromRkAlt(rk* self)
	{
		return (pv*)self;
	}
	
	internal static unsafe ds* ResetDsFromRj(ds* self)
	{
		khy((rj*)self);
		return self;
	}
	
	internal static unsafe rn* PassThroughRnAlt(rn* _Arg)
	{
		return _Arg;
	}
	
	/// <summary>
	/// Follows the same rollback pattern as ConstructQwWithRollback: a failure in jww sends start
	/// and _Ptr to delete.
	/// </summary>
	internal static unsafe void ConstructQwWithRollbackCopy(ra* self, qw* _Ptr, qw* source)
	{
		qw* start = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			jww(_Ptr, source);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)start, (void*)_Ptr);
			}
		}
	}
}
