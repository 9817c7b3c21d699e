/*
 * Helpers for a boost variant whose four alternatives are std.fc, std.er, std.qs and
 * std.GLImageDataPtr, plus small accessors for records that hold a pointer in their first 8 bytes.
 * Each visitor family asks for one alternative. The overload for that alternative yields the
 * storage address or the operand, and the other three yield null, so a caller learns whether the
 * variant holds that alternative by testing for null. The copy helpers construct a value in place
 * and report an int tag: 0 for fc and 2 for qs. Other helpers read or write 8-byte pointer fields,
 * add fixed strides, or pass counts and element sizes of 1, 16, 32 or 128 to ian and iao.
 */
using CyraTo;
using System.Drawing;
using System.Runtime.InteropServices;
using std;

internal unsafe partial class MiplNative
{
internal static  void SwapVoidPointers(std.pv* _Left,std.pv* _Right)
{
}
/// <summary>
/// Swaps the two 8-byte values behind _Left and _Right. Both are read into temporaries before
/// either is written, because writing _Left first would lose its old value before _Right could
/// receive it.
/// </summary>
internal static  void SwapPointerSlots(std.rf** _Left,std.rf** _Right)
{
var _Tmp01=*(long*)_Left;
var _Tmp11=*(long*)_Right;
*(long*)_Left=_Tmp11;
*(long*)_Right=_Tmp01;
}
internal static  int CopyIntoFcSlot(boost.dr.convert_copy_into* copier,std.fc* operand,int tag)
{
// The first 8 bytes of copier hold the destination address, and nothing else in copier is read.
var storage=*(void**)copier;
var target=(std.fc*)storage;
bool constructed=false;
try {
// A null storage skips construction but still sets constructed, so the finally block does nothing
// and the tag is returned as usual.
if(storage!=null)
{iew((std.fc*)storage,operand);}
constructed=true;
}
finally{if(!constructed)
{delete(target,storage);
}
}
// Tag 0 marks the fc alternative. ConstructFcAt returns the same value, while the qs helpers
// return 2.
return 0;
}
/// <summary>
/// Unlike the fc and qs helpers, the er copy has no rollback guard around its call and returns
/// whatever plc returns as the tag.
/// </summary>
internal static  int CopyIntoErSlot(boost.dr.convert_copy_into* copier,std.er* operand,int tag)
{
return plc(*(void**)copier,operand);
}
/// <summary>
/// Uses the same guarded in-place construction as CopyIntoFcSlot, but goes through jyb and reports
/// tag 2.
/// </summary>
internal static  int CopyIntoQsSlot(boost.dr.convert_copy_into* copier,std.qs* operand,int tag)
{
var storage=*(void**)copier;
var target=(std.qs*)storage;
bool constructed=false;
try {
if(storage!=null)
{jyb((std.qs*)storage,operand);}
constructed=true;
}
finally{if(!constructed)
{delete(target,storage);
}
}
return 2;
}
/// <summary>
/// Always null, the same value the er visitors below give for fc, qs and GLImageDataPtr operands.
/// </summary>
internal static  std.er* NullErPointer()
{
return null;
}
/// <summary>
/// The ajd visitors ask for an er. Only VisitErStorage returns a pointer, by reinterpreting
/// storage. The fc, qs and GLImageDataPtr overloads ignore every argument and yield null, so a
/// non-null result means storage held an er.
/// </summary>
internal static  std.er* VisitFcToNullEr(int which,boost.detail.variant.ajd* visitor,void* storage,std.fc* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.er* VisitErStorage(int which,boost.detail.variant.ajd* visitor,void* storage,std.er* operand,boost.mpl.dk tag)
{
return (std.er*)storage;
}
internal static  std.er* VisitQsToNullEr(int which,boost.detail.variant.ajd* visitor,void* storage,std.qs* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.er* VisitCnToNullEr(int which,boost.detail.variant.ajd* visitor,void* storage,std.GLImageDataPtr* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.fc* NullFcPointer()
{
return null;
}
/// <summary>
/// This is the only fc visitor that yields the storage address; the er, qs and GLImageDataPtr cases return
/// null.
/// </summary>
internal static  std.fc* VisitFcStorage(int which,boost.detail.variant.ajc* visitor,void* storage,std.fc* operand,boost.mpl.dk tag)
{
// storage is returned as is and operand is not read, so the result is the address inside the
// variant itself.
return (std.fc*)storage;
}
/// <summary>
/// The ajc visitors mirror the ajd ones for fc: each non-fc operand yields null.
/// </summary>
internal static  std.fc* VisitErToNullFc(int which,boost.detail.variant.ajc* visitor,void* storage,std.er* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.fc* VisitQsToNullFc(int which,boost.detail.variant.ajc* visitor,void* storage,std.qs* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.fc* VisitCnToNullFc(int which,boost.detail.variant.ajc* visitor,void* storage,std.GLImageDataPtr* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.qs* NullQsPointer()
{
return null;
}
/// <summary>
/// The ajb visitors do the same for qs, and only VisitQsStorage returns a pointer.
/// </summary>
internal static  std.qs* VisitFcToNullQs(int which,boost.detail.variant.ajb* visitor,void* storage,std.fc* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.qs* VisitErToNullQs(int which,boost.detail.variant.ajb* visitor,void* storage,std.er* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.qs* VisitQsStorage(int which,boost.detail.variant.ajb* visitor,void* storage,std.qs* operand,boost.mpl.dk tag)
{
// storage is reinterpreted as qs. The which, visitor, operand and tag arguments are ignored.
return (std.qs*)storage;
}
internal static  std.qs* VisitCnToNullQs(int which,boost.detail.variant.ajb* visitor,void* storage,std.GLImageDataPtr* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.GLImageDataPtr* NullCnPointer()
{
return null;
}
/// <summary>
/// The aja visitors do the same for GLImageDataPtr, and each other alternative yields null.
/// </summary>
internal static  std.GLImageDataPtr* VisitFcToNullCn(int which,boost.detail.variant.aja* visitor,void* storage,std.fc* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.GLImageDataPtr* VisitErToNullCn(int which,boost.detail.variant.aja* visitor,void* storage,std.er* operand,boost.mpl.dk tag)
{
return null;
}
internal static  std.GLImageDataPtr* VisitQsToNullCn(int which,boost.detail.variant.aja* visitor,void* storage,std.qs* operand,boost.mpl.dk tag)
{
return null;
}
/// <summary>
/// This is the only GLImageDataPtr visitor that yields the storage address.
/// </summary>
internal static  std.GLImageDataPtr* VisitCnStorage(int which,boost.detail.variant.aja* visitor,void* storage,std.GLImageDataPtr* operand,boost.mpl.dk tag)
{
return (std.GLImageDataPtr*)storage;
}
/// <summary>
/// Constructs a qs in place at dest with the same rollback as CopyIntoQsSlot. The only difference
/// is that it takes the address directly instead of reading it from a copier. It returns tag 2.
/// </summary>
internal static  int ConstructQsAt(void* dest,std.qs* operand)
{
var target=(std.qs*)dest;
bool constructed=false;
try {
if(dest!=null)
{jyb((std.qs*)dest,operand);}
constructed=true;
}
finally{if(!constructed)
{delete(target,dest);
}
}
return 2;
}
/// <summary>
/// The fc counterpart of ConstructQsAt. It builds through iew and returns tag 0, matching
/// CopyIntoFcSlot.
/// </summary>
internal static  int ConstructFcAt(void* dest,std.fc* operand)
{
var target=(std.fc*)dest;
bool constructed=false;
try {
if(dest!=null)
{iew((std.fc*)dest,operand);}
constructed=true;
}
finally{if(!constructed)
{delete(target,dest);
}
}
return 0;
}
internal static  std.pv* ForwardVoidPointer(std.pv* _Arg)
{
return _Arg;
}
internal static  std.rf** ForwardPointerSlot(std.rf** _Arg)
{
return _Arg;
}
/// <summary>
/// This second ajd set takes the operand rather than raw storage. The er overload hands operand
/// back, and the rest return null.
/// </summary>
internal static  std.er* ErVisitorFcNull(boost.detail.variant.ajd* visitor,std.fc* operand,int tag)
{
return null;
}
internal static  std.er* ErVisitorErPass(boost.detail.variant.ajd* visitor,std.er* operand,int tag)
{
return operand;
}
internal static  std.er* ErVisitorQsNull(boost.detail.variant.ajd* visitor,std.qs* operand,int tag)
{
return null;
}
internal static  std.er* ErVisitorCnNull(boost.detail.variant.ajd* visitor,std.GLImageDataPtr* operand,int tag)
{
return null;
}
/// <summary>
/// For ajc, only the fc overload passes its operand through.
/// </summary>
internal static  std.fc* FcVisitorFcPass(boost.detail.variant.ajc* visitor,std.fc* operand,int tag)
{
return operand;
}
internal static  std.fc* FcVisitorErNull(boost.detail.variant.ajc* visitor,std.er* operand,int tag)
{
return null;
}
internal static  std.fc* FcVisitorQsNull(boost.detail.variant.ajc* visitor,std.qs* operand,int tag)
{
return null;
}
internal static  std.fc* FcVisitorCnNull(boost.detail.variant.ajc* visitor,std.GLImageDataPtr* operand,int tag)
{
return null;
}
/// <summary>
/// For ajb, only QsVisitorQsPass returns a non-null pointer.
/// </summary>
internal static  std.qs* QsVisitorFcNull(boost.detail.variant.ajb* visitor,std.fc* operand,int tag)
{
return null;
}
internal static  std.qs* QsVisitorErNull(boost.detail.variant.ajb* visitor,std.er* operand,int tag)
{
return null;
}
internal static  std.qs* QsVisitorQsPass(boost.detail.variant.ajb* visitor,std.qs* operand,int tag)
{
return operand;
}
internal static  std.qs* QsVisitorCnNull(boost.detail.variant.ajb* visitor,std.GLImageDataPtr* operand,int tag)
{
return null;
}
/// <summary>
/// For aja, only CnVisitorCnPass returns its operand.
/// </summary>
internal static  std.GLImageDataPtr* CnVisitorFcNull(boost.detail.variant.aja* visitor,std.fc* operand,int tag)
{
return null;
}
internal static  std.GLImageDataPtr* CnVisitorErNull(boost.detail.variant.aja* visitor,std.er* operand,int tag)
{
return null;
}
internal static  std.GLImageDataPtr* CnVisitorQsNull(boost.detail.variant.aja* visitor,std.qs* operand,int tag)
{
return null;
}
internal static  std.GLImageDataPtr* CnVisitorCnPass(boost.detail.variant.aja* visitor,std.GLImageDataPtr* operand,int tag)
{
return operand;
}
/// <summary>
/// The aiw to aiz visitors repeat the pattern without a tag argument. aiz passes a GLImageDataPtr
/// through, aiy a qs, aix an fc and aiw an er. Every mismatched overload below returns null.
/// </summary>
internal static  std.GLImageDataPtr* CnSlotPass(boost.detail.variant.aiz* visitor,std.GLImageDataPtr* operand)
{
return operand;
}
internal static  std.qs* QsSlotPass(boost.detail.variant.aiy* visitor,std.qs* operand)
{
return operand;
}
internal static  std.fc* FcSlotPass(boost.detail.variant.aix* visitor,std.fc* operand)
{
return operand;
}
internal static  std.er* ErSlotPass(boost.detail.variant.aiw* visitor,std.er* operand)
{
return operand;
}
internal static  std.er* ErSlotFcNull(boost.detail.variant.aiw* visitor,std.fc* operand)
{
return null;
}
internal static  std.er* ErSlotQsNull(boost.detail.variant.aiw* visitor,std.qs* operand)
{
return null;
}
internal static  std.er* ErSlotCnNull(boost.detail.variant.aiw* visitor,std.GLImageDataPtr* operand)
{
return null;
}
internal static  std.fc* FcSlotErNull(boost.detail.variant.aix* visitor,std.er* operand)
{
return null;
}
internal static  std.fc* FcSlotQsNull(boost.detail.variant.aix* visitor,std.qs* operand)
{
return null;
}
internal static  std.fc* FcSlotCnNull(boost.detail.variant.aix* visitor,std.GLImageDataPtr* operand)
{
return null;
}
internal static  std.qs* QsSlotFcNull(boost.detail.variant.aiy* visitor,std.fc* operand)
{
return null;
}
internal static  std.qs* QsSlotErNull(boost.detail.variant.aiy* visitor,std.er* operand)
{
return null;
}
internal static  std.qs* QsSlotCnNull(boost.detail.variant.aiy* visitor,std.GLImageDataPtr* operand)
{
return null;
}
internal static  std.GLImageDataPtr* CnSlotFcNull(boost.detail.variant.aiz* visitor,std.fc* operand)
{
return null;
}
internal static  std.GLImageDataPtr* CnSlotErNull(boost.detail.variant.aiz* visitor,std.er* operand)
{
return null;
}
internal static  std.GLImageDataPtr* CnSlotQsNull(boost.detail.variant.aiz* visitor,std.qs* operand)
{
return null;
}
internal static  std.GLImageDataPtr* ForwardCn(std.GLImageDataPtr* v)
{
return v;
}
internal static  std.qs* ForwardQs(std.qs* v)
{
return v;
}
internal static  std.fc* ForwardFc(std.fc* v)
{
return v;
}
internal static  std.er* ForwardEr(std.er* v)
{
return v;
}
/// <summary>
/// Reads the first 8 bytes of self as an er address. The value is taken through long, so the field
/// is a 64-bit pointer at offset 0.
/// </summary>
internal static  std.er* ReadErSlot(boost.detail.aje* self)
{
return (std.er*)*(long*)self;
}
/// <summary>
/// Stores v into the same 8-byte field that ReadErSlot reads and returns self for chaining, so a
/// write followed by a read gives back v.
/// </summary>
internal static  boost.detail.aje* WriteErSlot(boost.detail.aje* self,std.er* v)
{
*(long*)self=(long)v;
return self;
}
internal static  std.er* ForwardErTagged(std.er* v,int tag)
{
return v;
}
/// <summary>
/// The fc, qs and GLImageDataPtr read and write pairs below use the same 8-byte layout at offset 0.
/// </summary>
internal static  std.fc* ReadFcSlot(boost.detail.ajg* self)
{
return (std.fc*)*(long*)self;
}
internal static  boost.detail.ajg* WriteFcSlot(boost.detail.ajg* self,std.fc* v)
{
*(long*)self=(long)v;
return self;
}
internal static  std.fc* ForwardFcTagged(std.fc* v,int tag)
{
return v;
}
internal static  std.qs* ReadQsSlot(boost.detail.aji* self)
{
return (std.qs*)*(long*)self;
}
internal static  boost.detail.aji* WriteQsSlot(boost.detail.aji* self,std.qs* v)
{
*(long*)self=(long)v;
return self;
}
internal static  std.qs* ForwardQsTagged(std.qs* v,int tag)
{
return v;
}
internal static  std.GLImageDataPtr* ReadCnSlot(boost.detail.ajk* self)
{
return (std.GLImageDataPtr*)*(long*)self;
}
internal static  boost.detail.ajk* WriteCnSlot(boost.detail.ajk* self,std.GLImageDataPtr* v)
{
*(long*)self=(long)v;
return self;
}
internal static  std.GLImageDataPtr* ForwardCnTagged(std.GLImageDataPtr* v,int tag)
{
return v;
}
/// <summary>
/// Both the Effect and the parameters context are fetched as the pointer held in the first 8 bytes
/// of the wrapper.
/// </summary>
internal static  mipl.Effect* EffectFromSlot(EffectPtr* self)
{
return (mipl.Effect*)*(long*)self;
}
internal static  mipl.EffectParametersContext* ParametersContextFromSlot(std.akq* self)
{
return (mipl.EffectParametersContext*)*(long*)self;
}
/// <summary>
/// Adds _Pos times a 32-byte stride to the base address stored in self, so _Pos 3 gives base plus
/// 96. The index is used as given, so it must lie within the block the base points to.
/// </summary>
internal static  std.er* ElementAt32(NativeRecord24* self,ulong _Pos)
{
return (std.er*)(*(long*)self+(long)(_Pos*32ul));
}
internal static  void ResetErRange(NativeRecord24* self)
{
kti(self);
return ;
}
internal static  mipl.EffectParametersContext* ParametersContextFromAks(std.aks* self)
{
return (mipl.EffectParametersContext*)*(long*)self;
}
/// <summary>
/// Returns other and ignores self and nil.
/// </summary>
internal static  std.akt* ReturnSecondAkt(std.akt* self,std.akt* other,std._Nil nil)
{
return other;
}
internal static  std.akt* AkuAsAkt(std.aku* self)
{
return (std.akt*)self;
}
/// <summary>
/// Hands the pointer stored at self to iao with count 1 and element size 128, the size
/// AllocAltNodes and AllocAkzNodes request.
/// </summary>
internal static  void FreeAkuBlock(std.aku* self)
{
iao(*(void**)self,1ul,128ul);
return ;
}
/// <summary>
/// Reinterprets self as an array of er pointers. AkvAsErSlotsAlt is identical.
/// </summary>
internal static  std.er** AkvAsErSlots(std.akv* self)
{
return (std.er**)self;
}
internal static  std.er** AkvAsErSlotsAlt(std.akv* self)
{
return (std.er**)self;
}
internal static  std.akx* AkwAsAkx(std.akw* self)
{
return (std.akx*)self;
}
internal static  std.akt* AkxAsAkt(std.akx* self)
{
return (std.akt*)self;
}
internal static  std.akz* ReturnFirstAkz(std.akz* self,std.akz* _Al)
{
return self;
}
internal static  std.ala** AkuAsAlaSlots(std.aku* self)
{
return (std.ala**)self;
}
/// <summary>
/// Passes _Pnode itself, not a value read from self, with count 1 and size 128. self is unused.
/// </summary>
internal static  void FreeAlaNode(std.aku* self,std.ala* _Pnode)
{
iao((void*)_Pnode,1ul,128ul);
return ;
}
/// <summary>
/// Copies the first 8 bytes of self into target and returns target.
/// </summary>
internal static  std.alb* CopyAkmToAlb(std.akm* self,std.alb* target)
{
*(long*)target=*(long*)self;
return target;
}
/// <summary>
/// Passes _Count with element size 32, the same size that AllocErArray requests and ElementAt32
/// strides by.
/// </summary>
internal static  void FreeErArray(std.alc* self,std.er* _Ptr,ulong _Count)
{
iao((void*)_Ptr,_Count,32ul);
return ;
}
internal static  std.alf* AkvAsAlf(std.akv* self)
{
return (std.alf*)self;
}
internal static  std.alf* AkvAsAlfAlt(std.akv* self)
{
return (std.alf*)self;
}
internal static  std.alc* AkvAsAlc(std.akv* self)
{
return (std.alc*)self;
}
internal static  void NoopAkv(std.akv* self)
{
}
/// <summary>
/// Only _Pnode is stored, and _Plist is not read. InitAklNode and InitAljNode behave the same.
/// </summary>
internal static  std.alb* InitAlbNode(std.alb* self,std.ala* _Pnode,std.alg* _Plist)
{
*(long*)self=(long)_Pnode;
return self;
}
[return: MarshalAs(UnmanagedType.U1)]
internal static  bool AklNotEquals(std.akl* self,std.akl* _Right)
{
// Compares the first 8 bytes of both records, so two records count as equal exactly when they hold
// the same pointer. AklEquals below is the exact negation.
return (*(long*)self==*(long*)_Right?1:0)==0;
}
[return: MarshalAs(UnmanagedType.U1)]
internal static  bool AklEquals(std.akl* self,std.akl* _Right)
{
return (*(long*)self==*(long*)_Right?1:0)!=0;
}
internal static  void FreeAltBlock(std.akt* self,std.ala* _Ptr,ulong _Count)
{
iao((void*)_Ptr,_Count,128ul);
return ;
}
/// <summary>
/// Returns self without reading other, so no fields are copied.
/// </summary>
internal static  std.akz* AkzAssign(std.akz* self,std.akz* other)
{
return self;
}
internal static  std.alg* AkuAsAlg(std.aku* self)
{
return (std.alg*)self;
}
internal static  std.akt* AkuAsAktAlt(std.aku* self)
{
return (std.akt*)self;
}
internal static  std.ala** AlaAsSlots(std.ala* _Pnode)
{
return (std.ala**)_Pnode;
}
/// <summary>
/// Returns the node address held in self's first 8 bytes as a slot pointer, which is offset 0 of
/// that node.
/// </summary>
internal static  std.ala** ReadAkmSlot(std.akm* self)
{
return (std.ala**)*(long*)self;
}
internal static  std.alf* AlhAsAlf(std.alh* self)
{
return (std.alf*)self;
}
internal static  std.alf* AlhAsAlfAlt(std.alh* self)
{
return (std.alf*)self;
}
internal static  std.alc* AlhAsAlc(std.alh* self)
{
return (std.alc*)self;
}
internal static  void FreeErBlock(std.ali* self,std.er* _Ptr,ulong _Count)
{
iao((void*)_Ptr,_Count,32ul);
return ;
}
internal static  std.ala* ReadAljSlot(std.alj* self)
{
return (std.ala*)*(long*)self;
}
internal static  std.akx* AkwAsAkxAlt(std.akw* self)
{
return (std.akx*)self;
}
internal static  std.alg* AkxAsAlg(std.akx* self)
{
return (std.alg*)self;
}
internal static  std.akt* AkxAsAktAlt(std.akx* self)
{
return (std.akt*)self;
}
internal static  std.akl* ClearAklList(std.akl* self)
{
kve((std.alj*)self);
return self;
}
internal static  std.akl* InitAklNode(std.akl* self,std.ala* _Pnode,std.alg* _Plist)
{
*(long*)self=(long)_Pnode;
return self;
}
internal static  std.ala** AlaAsSlotsAlt(std.ala* _Pnode)
{
return (std.ala**)_Pnode;
}
internal static  void FreeAkzBlock(std.akz* self,std.ala* _Ptr,ulong _Count)
{
iao((void*)_Ptr,_Count,128ul);
return ;
}
internal static  std.ala** AkuAsAlaSlotsAlt(std.aku* self)
{
return (std.ala**)self;
}
/// <summary>
/// Reads the node address stored in self and returns the slot 8 bytes into that node, while
/// AkmTailSlot uses offset 16. For a node at 0x1000 this gives 0x1008, and AkmTailSlot gives
/// 0x1010.
/// </summary>
internal static  std.ala** AkmHeadSlot(std.akm* self)
{
return (std.ala**)(*(long*)self+8);
}
internal static  std.ala** AkmTailSlot(std.akm* self)
{
return (std.ala**)(*(long*)self+16);
}
internal static  std.alj* InitAljNode(std.alj* self,std.ala* _Pnode,std.alg* _Plist)
{
*(long*)self=(long)_Pnode;
return self;
}
internal static  std.alg* AkuAsAlgAlt(std.aku* self)
{
return (std.alg*)self;
}
internal static  std.alg* AkxAsAlgAlt(std.akx* self)
{
return (std.alg*)self;
}
[return: MarshalAs(UnmanagedType.U1)]
internal static  bool EffectIsNull(EffectPtr* _Left,void* nullValue)
{
// nullValue is ignored. Only whether the stored 8-byte value is zero decides the result.
return (*(long*)_Left==0?1:0)!=0;
}
internal static  std.akt* ReturnAkt(std.akt* self,std.akz* _Right)
{
return self;
}
internal static  std.ala** ForwardAlaSlot(std.ala** _Val)
{
return _Val;
}
internal static  void NoopAktSlot(std.akt* self,std.ala** _Ptr)
{
return ;
}
internal static  std.alk* ForwardAlk(std.alk* _Val)
{
return _Val;
}
internal static  void DestroyAlk(std.akt* self,std.alk* _Ptr)
{
// Calls kxg on _Ptr with 0, and self is unused. DestroyAkzAlk and DestroyAkzAlkAlt make the same
// call.
kxg(_Ptr,0u);
return ;
}
internal static  std.pv* ForwardPv(std.akm* self,std.pv* pointer)
{
return pointer;
}
internal static  std.pv* AkuAsPv(std.aku* self)
{
return (std.pv*)self;
}
internal static  std.pv* AkwAsPv(std.akw* self)
{
return (std.pv*)self;
}
internal static  std.akt* ForwardAkt(std.akt* _Arg)
{
return _Arg;
}
internal static  std.akz* ForwardAkz(std.akz* _Arg)
{
return _Arg;
}
internal static  void NoopAkzSlot(std.akz* _Al,std.ala** _Ptr)
{
return ;
}
internal static  void DestroyAkzAlk(std.akz* _Al,std.alk* _Ptr)
{
kxg(_Ptr,0u);
return ;
}
internal static  std.akq* ForwardAkq(std.akq* _Arg)
{
return _Arg;
}
/// <summary>
/// Overwrites the first 8 bytes of self with the address that kww returns for self.
/// </summary>
internal static  void ResetAkuRoot(std.aku* self)
{
*(long*)self=(long)kww(self);
return ;
}
internal static  std.ala* AllocAltNodes(std.akt* self,ulong _Count)
{
// Requests _Count elements of 128 bytes from ian with the flag true. FreeAltBlock and FreeAkzBlock
// pass the same 128-byte size to iao.
return (std.ala*)ian(_Count,128ul,true);
}
internal static  std.ala* AllocAkzNodes(std.akz* self,ulong _Count)
{
return (std.ala*)ian(_Count,128ul,true);
}
internal static  void NoopAkzSlotAlt(std.akz* self,std.ala** _Ptr)
{
return ;
}
internal static  std.er* ForwardEr2(std.er* _Ptr)
{
return _Ptr;
}
internal static  void DestroyAkzAlkAlt(std.akz* self,std.alk* _Ptr)
{
kxg(_Ptr,0u);
return ;
}
/// <summary>
/// A null _Ptr means nothing is written. Otherwise the 8-byte value behind source is copied into
/// it. CopySlotAkz and CopySlotAkzAlt behave the same.
/// </summary>
internal static  void CopySlotAkt(std.akt* self,std.ala** _Ptr,std.ala** source)
{
if(_Ptr!=null)
{*(long*)_Ptr=*(long*)source;}
}
internal static  void DestroyAlmNode(std.alm* self)
{
kxk((std.aln*)self);
return ;
}
internal static  void DestroyAlnNode(std.aln* self)
{
kxk(self);
return ;
}
internal static  void* AlnAsVoid(std.aln* self)
{
return (void*)self;
}
/// <summary>
/// The copy tag and construct tag only select this overload, and the work is done by kxx on self
/// viewed as aku.
/// </summary>
internal static  std.ala* CopyAkmFrom(std.akm* self,std.alk* _Val,std.akm._Copy_tag copyTag,std.dd constructTag)
{
return kxx((std.aku*)self,_Val);
}
internal static  std.ala** ForwardAlaSlotAlt(std.ala** _Arg)
{
return _Arg;
}
internal static  void CopySlotAkz(std.akz* _Al,std.ala** _Ptr,std.ala** source)
{
if(_Ptr!=null)
{*(long*)_Ptr=*(long*)source;}
}
internal static  std.akt* ReturnLeftAkt(std.akt* self,std.akt* _Right)
{
return self;
}
internal static  void CopySlotAkzAlt(std.akz* self,std.ala** _Ptr,std.ala** source)
{
if(_Ptr!=null)
{*(long*)_Ptr=*(long*)source;}
}
internal static  std.akt* ForwardAkt2(std.akt* _Arg)
{
return _Arg;
}
internal static  void FreeAlaNodeFromAku(std.aku* self,std.ala* _Pnode)
{
iao((void*)_Pnode,1ul,128ul);
return ;
}
internal static  std.alk* ForwardAlk2(std.alk* _Arg)
{
return _Arg;
}
/// <summary>
/// Follows the same rollback pattern as the variant copies: if kyh throws, delete runs on _Ptr, and
/// a null _Ptr is skipped. The two akz versions below are identical.
/// </summary>
internal static  void ConstructAlkInAkt(std.akt* self,std.alk* _Ptr,std.alk* source)
{
var target=(std.alk*)_Ptr;
bool constructed=false;
try {
if(_Ptr!=null)
{kyh(_Ptr,source);}
constructed=true;
}
finally{if(!constructed)
{delete(target,_Ptr);
}
}
}
internal static  void ConstructAlkInAkz(std.akz* _Al,std.alk* _Ptr,std.alk* source)
{
var target=(std.alk*)_Ptr;
bool constructed=false;
try {
if(_Ptr!=null)
{kyh(_Ptr,source);}
constructed=true;
}
finally{if(!constructed)
{delete(target,_Ptr);
}
}
}
internal static  void ConstructAlkInAkzAlt(std.akz* self,std.alk* _Ptr,std.alk* source)
{
var target=(std.alk*)_Ptr;
bool constructed=false;
try {
if(_Ptr!=null)
{kyh(_Ptr,source);}
constructed=true;
}
finally{if(!constructed)
{delete(target,_Ptr);
}
}
}
internal static  void* AlnAsVoidAlt(std.aln* self)
{
return (void*)self;
}
internal static  void DestroyAmpNode(NativeBlock64* self)
{
kzd((NativeBlockBase*)self);
return ;
}
internal static  float* FloatAtFc(std.fc* self,ulong _Pos)
{
// Uses a 4-byte stride from the stored base, so _Pos 5 gives base plus 20.
return (float*)(*(long*)self+(long)(_Pos*4ul));
}
internal static  void DestroyAmrNode(NativeBlockBase* self)
{
kzd(self);
return ;
}
internal static  void* AmrAsVoid(NativeBlockBase* self)
{
return (void*)self;
}
internal static  void* AmrAsVoidAlt(NativeBlockBase* self)
{
return (void*)self;
}
internal static  std.alc* ForwardAlc(std.alc* self)
{
return self;
}
internal static  void NoopAkrRange(NativeRecord24* self,std.er* first,std.er* last)
{
return ;
}
/// <summary>
/// 576460752303423487 is 2^59 minus 1, the largest count whose size at 32 bytes per element
/// (18446744073709551584 bytes) still fits in a ulong. MaxCountAlc, MaxCountAli and MaxCountAliAlt
/// return the same bound.
/// </summary>
internal static  ulong MaxCountAkr(NativeRecord24* self)
{
return 576460752303423487ul;
}
internal static  std.ali* ForwardAli(std.ali* self)
{
return self;
}
internal static  ulong MaxCountAlc(std.alc* self,std._Nil nil)
{
return 576460752303423487ul;
}
/// <summary>
/// Requests _Count elements of 32 bytes. Keeping _Count at or below the 32-byte bound above keeps
/// the byte size from overflowing.
/// </summary>
internal static  std.er* AllocErArray(std.alc* self,ulong _Count)
{
return (std.er*)ian(_Count,32ul,true);
}
internal static  std.alc* AkvAsAlcAlt(std.akv* self)
{
return (std.alc*)self;
}
internal static  std.alc* AlhAsAlcAlt(std.alh* self)
{
return (std.alc*)self;
}
internal static  ulong MaxCountAli(std.ali* _Al)
{
return 576460752303423487ul;
}
internal static  std.er* AllocErBlock(std.ali* self,ulong _Count)
{
return (std.er*)ian(_Count,32ul,true);
}
internal static  ulong MaxCountAliAlt(std.ali* self)
{
return 576460752303423487ul;
}
internal static  std.er* ForwardEr3(std.er* _Arg)
{
return _Arg;
}
internal static  void ConstructErRange(std.alc* self,std.er* _Ptr,std.er* source)
{
// Forwards to lay after viewing self as ali. ConstructErRangeAli passes its ali straight through
// instead.
lay((std.ali*)self,_Ptr,source);
return ;
}
internal static  std.er* UninitCopyErRange(NativeRecord24* self,std.er* _First,std.er* _Last,std.er* _Ptr)
{
// Passes the range _First to _Last, the destination _Ptr and self viewed as alc to lak, and
// returns lak's result.
return lak(_First,_Last,_Ptr,(std.alc*)self);
}
internal static  std.pw* ForwardPw(std.pw* value)
{
return value;
}
internal static  void ConstructErRangeAli(std.ali* _Al,std.er* _Ptr,std.er* source)
{
lay(_Al,_Ptr,source);
return ;
}
internal static  void FreeAmtArray(std.amu* self,std.amt* _Ptr,ulong _Count)
{
// Uses element size 16 for amt, the same size as FreeAmtBlock.
iao((void*)_Ptr,_Count,16ul);
return ;
}
internal static  std.pw* AmvAsPw(std.amv* self)
{
return (std.pw*)self;
}
internal static  void FreeAmtBlock(std.amw* self,std.amt* _Ptr,ulong _Count)
{
iao((void*)_Ptr,_Count,16ul);
return ;
}
internal static  mipl.HDRMergingPhaseName* ForwardPhaseName(mipl.HDRMergingPhaseName* _Arg)
{
return _Arg;
}
internal static  std.amu* ReturnAmu(std.amu* self,std.pw* _Right)
{
return self;
}
internal static  std.er* ForwardEr4(std.er* _Src)
{
return _Src;
}
internal static  std.er** AssignErSlot(std.er** _Dest,std.er* _Src)
{
*(long*)_Dest=(long)_Src;
return _Dest;
}
internal static  std.amu* ReturnAmuAlt(std.amu* self,std.pw* _Right)
{
return self;
}
internal static  std.pw* ForwardPw2(std.pw* _Arg)
{
return _Arg;
}
internal static  std.pw* AmvAsPwAlt(std.amv* self)
{
return (std.pw*)self;
}
internal static  std.pw* ForwardPw3(std.pw* _Arg)
{
return _Arg;
}
internal static  std.amw* ReturnAmw(std.amw* self,std.pw* other)
{
return self;
}
internal static  std.pw* ForwardPw4(std.pw* _Arg)
{
return _Arg;
}
internal static  std.pw* ForwardPw5(std.pw* _Arg)
{
return _Arg;
}
internal static  std.er* ForwardEr5(std.er* _Arg)
{
return _Arg;
}
/// <summary>
/// Maps each listed profile to the member of the same name. Any value outside the eight cases, such
/// as an undefined integer cast to the enum, becomes None, just as None itself does.
/// </summary>
internal static  ColorProfileEnum ToColorProfileEnum(mipl.ImageDataColorProfileType colorProfileType)
{
ColorProfileEnum result;
switch(colorProfileType)
{
case mipl.ImageDataColorProfileType.sRGB:
result=ColorProfileEnum.sRGB;
break;
case mipl.ImageDataColorProfileType.sRGBLinear:
result=ColorProfileEnum.sRGBLinear;
break;
case mipl.ImageDataColorProfileType.MelissaRGB:
result=ColorProfileEnum.MelissaRGB;
break;
case mipl.ImageDataColorProfileType.ProPhotoRGB:
result=ColorProfileEnum.ProPhotoRGB;
break;
case mipl.ImageDataColorProfileType.AdobeRGB:
result=ColorProfileEnum.AdobeRGB;
break;
case mipl.ImageDataColorProfileType.D65_XYZ:
result=ColorProfileEnum.D65_XYZ;
break;
case mipl.ImageDataColorProfileType.DCI_P3:
result=ColorProfileEnum.DCI_P3;
break;
case mipl.ImageDataColorProfileType.None:
result=ColorProfileEnum.None;
break;
default:
result=ColorProfileEnum.None;
break;
}
return result;}
internal static  void FreeNative(void* p)
{
ReleaseBuffer(p);
return ;
}
internal static  mipl.ImageMetadata* ImageMetadataFromFk(std.fk* self)
{
return (mipl.ImageMetadata*)*(long*)self;
}
internal static  mipl.ImageMetadata* ImageMetadataFromAak(std.aak* self)
{
return (mipl.ImageMetadata*)*(long*)self;
}
internal static  mipl.ImageData* CoFromCn(std.GLImageDataPtr* self)
{
// Reads the ImageData address held in the first 8 bytes of the GLImageDataPtr.
return (mipl.ImageData*)*(long*)self;
}
internal static  byte* ByteAtUa(std.ua* self,ulong _Pos)
{
// Uses a 1-byte stride, so _Pos 10 gives base plus 10.
return (byte*)(*(long*)self+(long)_Pos);
}
internal static  void ResetUa(std.ua* self)
{
lev(self);
return ;
}
internal static  void* KpAsVoid(boost.kp* self)
{
return (void*)self;
}
internal static  void NoopKp(boost.kp* self)
{
}
internal static  boost.kp* ForwardKp(boost.kp* self)
{
return self;
}
internal static  int ReadDiValue(boost.di* self)
{
var _Tmp0=*(int*)self;
// A negative stored value v is decoded as -1 minus v, so -1 maps to 0 and -3 to 2, while
// non-negative values come back unchanged. DiIsNegative reports which form is stored.
return (_Tmp0<0?1:0)!=0?-1-_Tmp0:_Tmp0;
}
/// <summary>
/// Stores which_arg raw with no encoding, so a later ReadDiValue returns it unchanged only when it
/// is non-negative.
/// </summary>
internal static  void WriteDiValue(boost.di* self,int which_arg)
{
*(int*)self=which_arg;
return ;
}
internal static  mipl.Image* ImageFromCm(std.ImagePtr* self)
{
return (mipl.Image*)*(long*)self;
}
internal static  mipl.ImageMetadata* ImageMetadataFromAal(std.aal* self)
{
return (mipl.ImageMetadata*)*(long*)self;
}
internal static  mipl.ImageMetadata* ImageMetadataFromKs(std.ks* self)
{
return (mipl.ImageMetadata*)*(long*)self;
}
internal static  byte** ByteSlotsAsg(std.asg* self)
{
return (byte**)self;
}
internal static  byte** ByteSlotsAsgAlt(std.asg* self)
{
return (byte**)self;
}
internal static  std.ash* AshFromAsg(std.asg* self)
{
return (std.ash*)self;
}
internal static  void NoopUaRange(std.ua* self,byte* first,byte* last)
{
return ;
}
internal static  void NoopKi(std.ki* self,std.ki* _Right)
{
return ;
}
internal static  void* OmAsVoid(boost.detail.aligned_storage.om* self)
{
return (void*)self;
}
[return: MarshalAs(UnmanagedType.U1)]
internal static  bool DiIsNegative(boost.di* self)
{
return (*(int*)self<0?1:0)!=0;
}
internal static  std.ash* AshFromAta(std.ata* self)
{
return (std.ash*)self;
}
internal static  void FreeAshBlock(std.ash* self,byte* _Ptr,ulong _Count)
{
// Uses element size 1, the size AllocBytesAsh requests. FreeBytesAte makes the same call through
// an Allocator.
iao((void*)_Ptr,_Count,1ul);
return ;
}
internal static  std.atb* AtbFromAsg(std.asg* self)
{
return (std.atb*)self;
}
internal static  std.atb* AtbFromAsgAlt(std.asg* self)
{
return (std.atb*)self;
}
internal static  void NoopAsg(std.asg* self)
{
}
internal static  void NoopUaRangeAlt(std.ua* self,byte* _First,byte* _Last)
{
}
internal static  ulong MaxSizeUa(std.ua* self)
{
// Returns ulong.MaxValue, because with 1-byte elements the count and the byte size are equal, so
// no division is needed. MaxSizeAsh and MaxSizeAte return the same.
return 18446744073709551615ul;
}
internal static  std.atb* AtbFromAta(std.ata* self)
{
return (std.atb*)self;
}
internal static  std.atb* AtbFromAtaAlt(std.ata* self)
{
return (std.atb*)self;
}
internal static  ulong MaxSizeAsh(std.ash* self,std._Nil nil)
{
return 18446744073709551615ul;
}
internal static  byte* AllocBytesAsh(std.ash* self,ulong _Count)
{
// Uses element size 1, so _Count is the byte count passed to ian.
return (byte*)ian(_Count,1ul,true);
}
internal static  std.ash* AshFromAsgAlt(std.asg* self)
{
return (std.ash*)self;
}
internal static  void FreeBytesAte(Allocator* self,byte* _Ptr,ulong _Count)
{
iao((void*)_Ptr,_Count,1ul);
return ;
}
internal static  std.ash* AshFromAtaAlt(std.ata* self)
{
return (std.ash*)self;
}
internal static  ulong MaxSizeAte(Allocator* _Al)
{
return 18446744073709551615ul;
}
}
