/*
 * Holds static pointer helpers for native image, histogram, processor, iterator and visitor
 * structures, where each wrapper is treated as one 8-byte address slot. Most methods return their
 * argument unchanged, read the address stored in a wrapper's first 8 bytes, or write an address
 * into a target and return that target so calls can be chained. The Delete* methods dispose an
 * object in every call and free its fixed-size block only when bit 0 of flags is set. The visitor
 * methods that take logical_which act only for index 0, treating storage as an AffineTransform.
 * Two switches map managed enums to native enums, with a default for any other value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Exiv2;
using CyraTo;
using boost;
using almevik;
using mipl;
using std;
using detail = boost.detail;
using mpl = boost.mpl;

#nullable disable
internal partial class MiplNative
{
  /// <summary>
  /// The allocator argument is not read. The request goes to ian with _Count, 1 and true, and the
  /// returned address is reinterpreted as a byte pointer.
  /// </summary>
  internal static unsafe byte* AllocateBytes(Allocator* allocator, ulong _Count)
  {
    return (byte*) ian(_Count, 1UL, true);
  }

  /// <summary>
  /// The allocator is not read, so the limit is ulong.MaxValue (18446744073709551615) in every
  /// call.
  /// </summary>
  internal static unsafe ulong MaxAllocationSize(Allocator* allocator) => ulong.MaxValue;

  /// <summary>
  /// Reads the wrapper's first 8 bytes as a long. The inner ternary gives 1 for zero and 0
  /// otherwise, and comparing that with 0 inverts it, so the result is true only for a nonzero
  /// address. _Right is not read. MarshalAs U1 makes the bool cross to native code as a single
  /// byte.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNotNull(ImageDataPtr* _Left, void* _Right)
  {
    return (*(long*) _Left == 0L ? 1 : 0) == 0;
  }

  /// <summary>
  /// The result is true only when jyf returns exactly 0. Every other return value, of either sign,
  /// gives false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsEqualTo(er* _Left, sbyte* _Right) => jyf(_Left, _Right) == 0;

  /// <summary>
  /// This overload and the other Identity and Identity2 through Identity4 overloads return their
  /// first argument unchanged and perform no check, so a null input comes back as null.
  /// </summary>
  internal static unsafe fr* Identity(fr* _Arg) => _Arg;

  internal static unsafe kk* Identity(kk* _Arg) => _Arg;

  internal static unsafe fk* Identity(fk* _Arg) => _Arg;

  internal static unsafe byte* Identity(byte* _Val) => _Val;

  internal static unsafe byte* Identity2(byte* _Ptr) => _Ptr;

  internal static unsafe byte* Identity3(byte* _Arg) => _Arg;

  /// <summary>
  /// A null target is skipped silently. value is dereferenced only after _Ptr passes the null
  /// check, so a null value paired with a null _Ptr does not fault. The allocator is not read.
  /// </summary>
  internal static unsafe void AssignByte(ash* allocator, byte* _Ptr, byte* value)
  {
    if (_Ptr == null)
      return;
    *_Ptr = *value;
  }

  /// <summary>
  /// The body is empty, so calling this leaves the variant's storage and the visitor untouched.
  /// </summary>
  internal static unsafe void DestroyContent(di* variant, detail.variant.destroyer* visitor)
  {
  }

  /// <summary>
  /// The body is empty. No byte between _First and _Last is touched, and _Al is not used.
  /// </summary>
  internal static unsafe void DestroyRange(byte* _First, byte* _Last, ash* _Al)
  {
  }

  internal static unsafe void* AsVoidPointer(kp* value) => (void*) value;

  /// <summary>
  /// pointer itself must be non-null because its first 8 bytes are read. The address found there
  /// may be null and is returned as it is.
  /// </summary>
  internal static unsafe ImageMetadata* ReadMetadataPointer(fk* pointer) => *(ImageMetadata**) pointer;

  internal static unsafe ash* Identity(ash* allocator) => allocator;

  /// <summary>
  /// DisposeMaskImage runs in every call, whatever the value of flags.
  /// </summary>
  internal static unsafe void* DeleteMaskImage(MaskImage* maskImage, uint flags)
  {
    // The argument is copied into a local, and the return value is read back through the local's
    // address after disposal. The caller therefore gets the address that was passed in.
    MaskImage* pointer = maskImage;
    MaskImage** pointerRef = &pointer;
    MiplNative.DisposeMaskImage(pointer);
    // Only bit 0 of flags decides the free. For example, flags 3 gives 3 & 1 = 1 and frees the
    // 24-byte block, while flags 2 gives 0 and leaves the memory to the caller.
    if (((int) flags & 1) != 0)
      MiplNative.delete((void*) pointer, 24UL);
    // When the block was freed, this address points to released memory and must not be
    // dereferenced.
    return (void*) *pointerRef;
  }

  internal static unsafe Allocator* Identity(Allocator* allocator) => allocator;

  /// <summary>
  /// This is the complement of IsNotNull: it is true exactly when the 8-byte slot holds zero. The
  /// second argument is not read.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNull(ImageDataPtr* _Left, void* unused) => *(long*) _Left == 0L;

  internal static unsafe fk* Identity2(fk* _Arg) => _Arg;

  internal static unsafe fx* Identity(fx* _Arg) => _Arg;

  internal static unsafe ImagePtr* Identity(ImagePtr* _Arg) => _Arg;

  internal static unsafe kk* Identity2(kk* _Arg) => _Arg;

  /// <summary>
  /// Only logical_which 0 is handled: storage is reinterpreted as an AffineTransform and passed to
  /// lks with 1. Any other index returns without doing anything. internal_which is not read.
  /// </summary>
  internal static unsafe void CopyAffineTransformByIndex(
    int internal_which,
    int logical_which,
    detail.variant.copy_into* visitor,
    void* storage)
  {
    if (logical_which == 0)
      MiplNative.lks(visitor, (AffineTransform*) storage, 1);
  }

  /// <summary>
  /// Has the same body as AssignByte. A null _Ptr returns early, and _Al is not read.
  /// </summary>
  internal static unsafe void AssignByteAlloc(Allocator* _Al, byte* _Ptr, byte* value)
  {
    if (_Ptr == null)
      return;
    *_Ptr = *value;
  }

  /// <summary>
  /// The body is empty, so nothing is destroyed for any index.
  /// </summary>
  internal static unsafe void DestroyVariantByIndex(
    int internal_which,
    int logical_which,
    detail.variant.destroyer* visitor,
    void* storage)
  {
  }

  /// <summary>
  /// The body is empty. The range, the allocator and the tag are all left untouched.
  /// </summary>
  internal static unsafe void ReleaseRange(byte* first, byte* last, ash* allocator, cx tag)
  {
  }

  internal static unsafe ImageLayerPtr* Identity(ImageLayerPtr* _Arg) => _Arg;

  internal static unsafe fx* Identity2(fx* _Arg) => _Arg;

  /// <summary>
  /// left is returned and _Right is not read.
  /// </summary>
  internal static unsafe kk* ReturnFirst(kk* left, kk* _Right) => left;

  internal static unsafe ImageData* ReadCoPointer(ImageDataPtr* pointer) => *(ImageData**) pointer;

  [SpecialName]
  internal static unsafe nf* AssignNf(nf* target, nf* source) => target;

  internal static unsafe void AssignByteFromAllocator(Allocator* allocator, byte* _Ptr, byte* value)
  {
    if (_Ptr == null)
      return;
    *_Ptr = *value;
  }

  /// <summary>
  /// The body is empty, so all eight arguments are ignored.
  /// </summary>
  internal static unsafe void DestroyVariantByIndexWithFallback(
    int internal_which,
    int logical_which,
    detail.variant.destroyer* visitor,
    void* storage,
    mpl.dj tag,
    di.has_fallback_type_ no_backup_flag,
    mpl.qd* first,
    detail.variant.qe* last)
  {
  }

  internal static unsafe byte* Identity4(byte* _Src) => _Src;

  /// <summary>
  /// Writes _Src as a 64-bit value, so the slot is 8 bytes wide. _Dest is returned so the call can
  /// be nested in another expression.
  /// </summary>
  internal static unsafe byte** SetBytePointer(byte** _Dest, byte* _Src)
  {
    *(long*) _Dest = (long) _Src;
    return _Dest;
  }

  /// <summary>
  /// The body is empty, so storage is left unchanged and step is not read.
  /// </summary>
  internal static unsafe void CopyVariantUnrolled(
    int internalWhich,
    detail.variant.copy_into* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
  }

  internal static unsafe void CopyVariantVisit(
    int internalWhich,
    int logicalWhich,
    detail.variant.copy_into* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
  }

  internal static unsafe void DestroyVariantUnrolled(
    int internalWhich,
    detail.variant.destroyer* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
  }

  /// <summary>
  /// The body is empty even though it takes an AffineTransform t. Neither t nor storage is read.
  /// </summary>
  internal static unsafe void CopyAffineTransformVariant(
    int internal_which,
    detail.variant.destroyer* visitor,
    void* storage,
    AffineTransform* t,
    di.has_fallback_type_ fallback,
    int step)
  {
  }

  internal static unsafe void DestroyVariantVisit(
    int internalWhich,
    int logicalWhich,
    detail.variant.destroyer* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
  }

  /// <summary>
  /// tag is returned as it is. first and last are not read.
  /// </summary>
  internal static unsafe _Really_trivial_ptr_iterator_tag* ReturnIteratorTag(
    _Really_trivial_ptr_iterator_tag* tag,
    byte** first,
    byte** last)
  {
    return tag;
  }

  /// <summary>
  /// Stores the storage address, not a copy of its contents, into the visitor's first 8 bytes.
  /// storage must therefore stay valid for as long as the visitor is used.
  /// </summary>
  internal static unsafe di.convert_copy_into* SetConvertStorage(di.convert_copy_into* visitor, void* storage)
  {
    *(long*) visitor = (long) storage;
    return visitor;
  }

  internal static unsafe void CopyVariantNoOp(
    int which,
    detail.variant.destroyer* visitor,
    void* storage,
    AffineTransform* operand,
    mpl.dk tag)
  {
  }

  /// <summary>
  /// This is a plain cast with no check, so the caller must ensure that storage really holds an
  /// AffineTransform.
  /// </summary>
  internal static unsafe AffineTransform* AsAffineTransform(void* storage) => (AffineTransform*) storage;

  internal static unsafe AffineTransform* AsAffineTransform2(void* storage) => (AffineTransform*) storage;

  internal static unsafe void DestroyAffineTransform(
    detail.variant.destroyer* visitor,
    AffineTransform* operand,
    int unused)
  {
  }

  /// <summary>
  /// Returns 0 for every input, and none of the arguments are read.
  /// </summary>
  internal static unsafe int ConvertCopyUnrolled(
    int internalWhich,
    di.convert_copy_into* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
    return 0;
  }

  internal static unsafe int ConvertCopyVisit(
    int internalWhich,
    int logicalWhich,
    di.convert_copy_into* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
    return 0;
  }

  /// <summary>
  /// Gives the same result as IsNotNull: a nonzero slot yields 1, and 1 != 0 is true.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool HasValue(ImageDataPtr* pointer) => (*(long*) pointer == 0L ? 0 : 1) != 0;

  /// <summary>
  /// Swaps the two addresses through a temporary. For example, left A and right B become left B and
  /// right A. When _Left and _Right are the same slot, the value stays A. Both pointers must be
  /// non-null.
  /// </summary>
  internal static unsafe void SwapCoPointers(ImageData** _Left, ImageData** _Right)
  {
    ImageData* coPtr = (ImageData*) *(long*) _Left;
    *(long*) _Left = *(long*) _Right;
    *(long*) _Right = (long) coPtr;
  }

  internal static unsafe ImageData** Identity(ImageData** _Arg) => _Arg;

  internal static unsafe ImageHistogram* ReadImageHistogram(ImageHistogramPtr* pointer) => *(ImageHistogram**) pointer;

  internal static unsafe HistogramColors* ReadHistogramColors(HistogramColorsPtr* pointer) => *(HistogramColors**) pointer;

  /// <summary>
  /// Reads the same first-8-byte slot as ReadHistogramColors, but through an axc wrapper. The next
  /// method does the same for ImageHistogram through axd.
  /// </summary>
  internal static unsafe HistogramColors* ReadHistogramColorsAlt(axc* pointer) => *(HistogramColors**) pointer;

  internal static unsafe ImageHistogram* ReadImageHistogramAlt(axd* pointer) => *(ImageHistogram**) pointer;

  internal static unsafe void NoOp(axe* value)
  {
  }

  /// <summary>
  /// Same pattern as DeleteMaskImage: DestroyHistogram always runs, and the 32-byte block is freed
  /// only when bit 0 of flags is set. The returned address is no longer valid after a freeing call.
  /// </summary>
  internal static unsafe void* DeleteImageHistogram(ImageHistogram* histogram, uint flags)
  {
    ImageHistogram* pointer = histogram;
    ImageHistogram** pointerRef = &pointer;
    MiplNative.DestroyHistogram(pointer);
    if (((int) flags & 1) != 0)
      MiplNative.delete((void*) pointer, 32UL);
    return (void*) *pointerRef;
  }

  internal static unsafe ImageHistogramPtr* Identity(ImageHistogramPtr* _Arg) => _Arg;

  internal static unsafe HistogramColorsPtr* Identity(HistogramColorsPtr* _Arg) => _Arg;

  /// <summary>
  /// Keeps the rhs_storage address in the visitor's first slot and returns the visitor for
  /// chaining. No data is moved here.
  /// </summary>
  internal static unsafe detail.variant.move_storage* SetMoveStorage(detail.variant.move_storage* visitor, void* rhs_storage)
  {
    *(long*) visitor = (long) rhs_storage;
    return visitor;
  }

  internal static unsafe ImageLayer* ReadImageLayer(ImageLayerPtr* pointer) => *(ImageLayer**) pointer;

  /// <summary>
  /// Calls lnv, then returns variant so the assignment can be chained.
  /// </summary>
  internal static unsafe di* AssignAffineTransform(di* variant, AffineTransform* rhs)
  {
    lnv(variant, rhs);
    return variant;
  }

  /// <summary>
  /// Stores only the address of rhs, so rhs must outlive any use of this visitor.
  /// </summary>
  internal static unsafe detail.variant.ayr* SetAffineVariant(detail.variant.ayr* visitor, AffineTransform* rhs)
  {
    *(long*) visitor = (long) rhs;
    return visitor;
  }

  internal static unsafe di* Identity(di* t) => t;

  /// <summary>
  /// Links an ays record to an ayr visitor by writing the visitor's address into the record's first
  /// 8 bytes.
  /// </summary>
  internal static unsafe detail.variant.ays* SetVariantVisitor(detail.variant.ays* target, detail.variant.ayr* visitor)
  {
    *(long*) target = (long) visitor;
    return target;
  }

  /// <summary>
  /// Follows the same index rule as CopyAffineTransformByIndex but calls lpc. Any index other than
  /// 0 does nothing.
  /// </summary>
  internal static unsafe void MoveAffineTransformByIndex(
    int internal_which,
    int logical_which,
    di.move_assigner* visitor,
    void* storage)
  {
    if (logical_which == 0)
      MiplNative.lpc(visitor, (AffineTransform*) storage, 1);
  }

  /// <summary>
  /// Has the same body as MoveAffineTransformByIndex. The tag, fallback and iterator parameters are
  /// not read.
  /// </summary>
  internal static unsafe void MoveAffineTransformWithFallback(
    int internal_which,
    int logical_which,
    di.move_assigner* visitor,
    void* storage,
    mpl.dj tag,
    di.has_fallback_type_ no_backup_flag,
    mpl.qd* first,
    detail.variant.qe* last)
  {
    if (logical_which == 0)
      MiplNative.lpc(visitor, (AffineTransform*) storage, 1);
  }

  /// <summary>
  /// The body is empty, so storage and the visitor are left unchanged.
  /// </summary>
  internal static unsafe void MoveVariantUnrolled(
    int internalWhich,
    detail.variant.move_storage* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
  }

  internal static unsafe void MoveVariantVisit(
    int internalWhich,
    int logicalWhich,
    detail.variant.move_storage* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
  }

  internal static unsafe void MoveAssignUnrolled(
    int internalWhich,
    di.move_assigner* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
  }

  internal static unsafe void MoveAssignVisit(
    int internalWhich,
    int logicalWhich,
    di.move_assigner* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
  }

  /// <summary>
  /// Returns false for every input, without reading storage or the visitor.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsEmptyVariant(
    int internalWhich,
    detail.variant.ays* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
    return false;
  }

  /// <summary>
  /// Like IsEmptyVariant, this returns false whatever index or storage it is given.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsEmptyVariantVisit(
    int internalWhich,
    int logicalWhich,
    detail.variant.ays* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
    return false;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool AlwaysFalse() => false;

  internal static unsafe AffineTransform* Identity(AffineTransform* t) => t;

  /// <summary>
  /// Returns ulong.MaxValue and has no parameters.
  /// </summary>
  internal static ulong MaxSize() => ulong.MaxValue;

  /// <summary>
  /// The seven named members map one-to-one onto the members of the same name. Any other value,
  /// including an out-of-range cast such as (ColorProfileEnum)99, falls to the default and becomes
  /// None.
  /// </summary>
  internal static ImageDataColorProfileType ToImageColorProfileType(ColorProfileEnum colorProfile)
  {
    switch (colorProfile)
    {
      case ColorProfileEnum.sRGB:
        return ImageDataColorProfileType.sRGB;
      case ColorProfileEnum.sRGBLinear:
        return ImageDataColorProfileType.sRGBLinear;
      case ColorProfileEnum.MelissaRGB:
        return ImageDataColorProfileType.MelissaRGB;
      case ColorProfileEnum.ProPhotoRGB:
        return ImageDataColorProfileType.ProPhotoRGB;
      case ColorProfileEnum.AdobeRGB:
        return ImageDataColorProfileType.AdobeRGB;
      case ColorProfileEnum.D65_XYZ:
        return ImageDataColorProfileType.D65_XYZ;
      case ColorProfileEnum.DCI_P3:
        return ImageDataColorProfileType.DCI_P3;
      default:
        return ImageDataColorProfileType.None;
    }
  }

  /// <summary>
  /// Returns the address of the bool, not its value. The caller must dereference it, and the
  /// address may be null.
  /// </summary>
  internal static unsafe bool* ReadBoolPointer(ProcessorOutputPtr* pointer) => *(bool**) pointer;

  internal static unsafe ImageProcessor* ReadImageProcessor(ImageProcessorPtr* pointer) => *(ImageProcessor**) pointer;

  internal static unsafe ImageProcessor* ReadImageProcessorAlt(ImageProcessorPtr* pointer) => *(ImageProcessor**) pointer;

  internal static unsafe AdjustmentLayer* ReadAdjustmentLayer(AdjustmentLayerPtr* pointer) => *(AdjustmentLayer**) pointer;

  internal static unsafe BaseLayer* ReadBaseLayer(fo* pointer) => *(BaseLayer**) pointer;

  internal static unsafe MaskImage* ReadMaskImage(zh* pointer) => *(MaskImage**) pointer;

  internal static unsafe MaskImage* ReadMaskImageAlt(MaskImagePtr* pointer) => *(MaskImage**) pointer;

  /// <summary>
  /// Reinterprets the azt iterator as a bab and passes it to lrr, in the same way as DestroyBab.
  /// </summary>
  internal static unsafe void DestroyIterator(azt* iterator) => lrr((bab*) iterator);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsEqualIterator(azq* left, azq* _Right) => (*(long*) left == *(long*) _Right ? 0 : 1) != 0;

  /// <summary>
  /// Copies only the first 8 bytes of source into target. The rest of source is not read.
  /// </summary>
  internal static unsafe azp* CopyIterator(NativeRecord24* source, azp* target)
  {
    *(long*) target = *(long*) source;
    return target;
  }

  internal static unsafe MaskImageData* ReadConstCo(azx* pointer) => *(MaskImageData**) pointer;

  internal static unsafe MaskImage* ReadMaskImageB(zy* pointer) => *(MaskImage**) pointer;

  internal static unsafe bool* ReadBoolPointerAlt(azz* pointer) => *(bool**) pointer;

  internal static unsafe ImageProcessor* ReadImageProcessorB(baa* pointer) => *(ImageProcessor**) pointer;

  internal static unsafe void DestroyBab(bab* pointer) => lrr(pointer);

  internal static unsafe ImageProcessor* ReadImageProcessorC(ImageProcessorPtr* pointer) => *(ImageProcessor**) pointer;

  internal static unsafe MaskImageData* ReadConstCoAlt(bad* pointer) => *(MaskImageData**) pointer;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNotEqualIterator(azq* left, azq* _Right) => *(long*) left == *(long*) _Right;

  /// <summary>
  /// Stores _Parg as the iterator's address. _Pvector is not read, so the iterator keeps no link to
  /// its container.
  /// </summary>
  internal static unsafe azp* ConstructIterator(azp* iterator, er* _Parg, _Container_base0* _Pvector)
  {
    *(long*) iterator = (long) _Parg;
    return iterator;
  }

  /// <summary>
  /// second is returned, and first is not read.
  /// </summary>
  internal static unsafe alc* ReturnSecond(alc* first, alc* second, _Nil unused) => second;

  internal static unsafe azq* CopyIterator(NativeRecord24* source, azq* target)
  {
    *(long*) target = *(long*) source;
    return target;
  }

  internal static unsafe void* AsVoidPointer(bab* pointer) => (void*) pointer;

  internal static unsafe void NoOpIterator(azq* left, azq* right)
  {
  }

  internal static unsafe azq* ConstructIteratorAlt(azq* iterator, er* _Parg, _Container_base0* _Pvector)
  {
    *(long*) iterator = (long) _Parg;
    return iterator;
  }

  internal static unsafe ali* Identity(ali* allocator, ali* _Al) => allocator;

  /// <summary>
  /// target is returned as it is, and source is not read.
  /// </summary>
  [SpecialName]
  internal static unsafe ali* AssignAllocator(ali* target, ali* source) => target;

  internal static unsafe void* AsVoidPointer2(bab* pointer) => (void*) pointer;

  /// <summary>
  /// The result is true when the stored BaseLayer address is zero. The second argument is not read.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNullBaseLayer(fo* _Left, void* unused) => (*(long*) _Left == 0L ? 1 : 0) != 0;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNotNullImageProcessor(ImageProcessorPtr* _Left, void* _Right) => (*(long*) _Left == 0L ? 1 : 0) == 0;

  /// <summary>
  /// Forwards the operand to lwg and returns its result. GetAffineTransformAlt has the same body.
  /// </summary>
  internal static unsafe AffineTransform* GetAffineTransform(di* operand) => lwg(operand);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNullMaskImage(zh* _Left, void* unused) => (*(long*) _Left == 0L ? 1 : 0) != 0;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNullConstCo(azx* _Left, void* unused) => (*(long*) _Left == 0L ? 1 : 0) != 0;

  internal static unsafe azw* Identity(azw* _Arg) => _Arg;

  internal static unsafe er* Identity(er* _Val) => _Val;

  /// <summary>
  /// Reinterprets the alc allocator as an ali and forwards it, together with _Ptr and value, to
  /// lwh. This is the same call that ConstructElementAlt makes directly.
  /// </summary>
  internal static unsafe void ConstructElement(alc* allocator, er* _Ptr, er* value) => lwh((ali*) allocator, _Ptr, value);

  /// <summary>
  /// The two iterators are passed by value, and the NativeRecord24 is reinterpreted as an alc
  /// allocator. The result is whatever lvg returns.
  /// </summary>
  internal static unsafe er* UninitializedCopyRange(NativeRecord24* allocator, azq _First, azq _Last, er* _Ptr)
  {
    return MiplNative.lvg(_First, _Last, _Ptr, (alc*) allocator);
  }

  internal static unsafe GLImageDataPtr* Identity(GLImageDataPtr* _Arg) => _Arg;

  internal static unsafe alc* ReturnFirst(alc* left, ali* _Right) => left;

  internal static unsafe void NoOpBag(bag* value)
  {
  }

  internal static unsafe MaskImage* ReadMaskImageC(zh* pointer) => *(MaskImage**) pointer;

  internal static unsafe MaskImageData* ReadConstCoAltB(azx* pointer) => *(MaskImageData**) pointer;

  /// <summary>
  /// Follows the delete pattern above: DisposeImageProcessor runs in every call, and the 720-byte
  /// block is freed only when bit 0 of flags is set. The returned address is invalid after a
  /// freeing call.
  /// </summary>
  internal static unsafe void* DeleteImageProcessor(ImageProcessor* processor, uint flags)
  {
    ImageProcessor* pointer = processor;
    ImageProcessor** pointerRef = &pointer;
    MiplNative.DisposeImageProcessor(pointer);
    if (((int) flags & 1) != 0)
      MiplNative.delete((void*) pointer, 720UL);
    return (void*) *pointerRef;
  }

  /// <summary>
  /// Points the iterator at _Right and returns it so the call can be chained. SetIteratorValue has
  /// the same body.
  /// </summary>
  internal static unsafe azp* SetIterator(azp* _Iter, er* _Right)
  {
    *(long*) _Iter = (long) _Right;
    return _Iter;
  }

  internal static unsafe ImageProcessor* Identity(ImageProcessor* _Arg) => _Arg;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsNullImageProcessor(ImageProcessorPtr* _Left, void* unused) => (*(long*) _Left == 0L ? 1 : 0) != 0;

  internal static unsafe ImageDataPtr* Identity(ImageDataPtr* _Arg) => _Arg;

  internal static unsafe ImagePtr* Identity2(ImagePtr* _Arg) => _Arg;

  internal static unsafe AffineTransform* GetAffineTransformAlt(di* operand) => lwg(operand);

  internal static unsafe MaskImage* Identity(MaskImage* _Arg) => _Arg;

  internal static unsafe MaskImage* Identity2(MaskImage* _Arg) => _Arg;

  internal static unsafe er* Identity2(er* _Arg) => _Arg;

  internal static unsafe void ConstructElementAlt(ali* _Al, er* _Ptr, er* value) => lwh(_Al, _Ptr, value);

  internal static unsafe alc* Identity(alc* _Arg) => _Arg;

  internal static unsafe ali* Identity(ali* _Arg) => _Arg;

  internal static unsafe ProcessorOutputPtr* Identity(ProcessorOutputPtr* _Arg) => _Arg;

  internal static unsafe ImageProcessorPtr* Identity(ImageProcessorPtr* _Arg) => _Arg;

  /// <summary>
  /// Swaps the two stored addresses through a temporary. The bool values they point to are not read
  /// or changed.
  /// </summary>
  internal static unsafe void SwapBoolPointers(bool** _Left, bool** _Right)
  {
    bool* flagPtr = (bool*) *(long*) _Left;
    *(long*) _Left = *(long*) _Right;
    *(long*) _Right = (long) flagPtr;
  }

  /// <summary>
  /// Returns the element address held in the iterator's first 8 bytes. Nothing is dereferenced
  /// beyond that slot.
  /// </summary>
  internal static unsafe er* ReadElement(azp* iterator) => *(er**) iterator;

  internal static unsafe azp* SetIteratorValue(azp* iterator, er* _Right)
  {
    *(long*) iterator = (long) _Right;
    return iterator;
  }

  internal static unsafe alc* ReturnFirstAllocator(alc* left, alc* _Right) => left;

  internal static unsafe bool** Identity(bool** _Arg) => _Arg;

  internal static unsafe alc* Identity2(alc* _Arg) => _Arg;

  internal static unsafe er* ReadElementPointer(azq* iterator) => *(er**) iterator;

  /// <summary>
  /// The allocator is not read. The pointer, _Count and 16 are forwarded to iao. ReleaseArrayAlt
  /// does the same for a bam allocator.
  /// </summary>
  internal static unsafe void ReleaseArray(bak* allocator, baj* _Ptr, ulong _Count)
  {
    MiplNative.iao((void*) _Ptr, _Count, 16UL);
  }

  /// <summary>
  /// This is a reinterpreting cast, so no conversion of the data takes place.
  /// </summary>
  internal static unsafe pw* AsPw(bal* value) => (pw*) value;

  internal static unsafe void ReleaseArrayAlt(bam* allocator, baj* _Ptr, ulong _Count)
  {
    MiplNative.iao((void*) _Ptr, _Count, 16UL);
  }

  internal static unsafe bak* ReturnFirstBak(bak* left, pw* _Right) => left;

  internal static unsafe bak* ReturnFirstBakAlt(bak* left, pw* _Right) => left;

  internal static unsafe pw* AsPwAlt(bal* value) => (pw*) value;

  internal static unsafe bam* ReturnFirstBam(bam* left, pw* right) => left;

  /// <summary>
  /// Writes the ban visitor's address into the first slot of the bap record and returns the record.
  /// </summary>
  internal static unsafe detail.variant.bap* SetVisitorBap(detail.variant.bap* target, detail.variant.ban* visitor)
  {
    *(long*) target = (long) visitor;
    return target;
  }

  /// <summary>
  /// Returns storage as an AffineTransform only when logical_which is 0. For example, logical_which
  /// 1 gives null, so the caller must null-check the result.
  /// </summary>
  internal static unsafe AffineTransform* GetAffineTransformByIndex(
    int internal_which,
    int logical_which,
    detail.variant.bap* visitor,
    void* storage)
  {
    return logical_which == 0 ? (AffineTransform*) storage : (AffineTransform*) null;
  }

  /// <summary>
  /// Follows the same rule as GetAffineTransformByIndex. The tag, fallback and iterator parameters
  /// are not read.
  /// </summary>
  internal static unsafe AffineTransform* GetAffineTransformWithFallback(
    int internal_which,
    int logical_which,
    detail.variant.bap* visitor,
    void* storage,
    mpl.dj tag,
    di.has_fallback_type_ no_backup_flag,
    mpl.qd* first,
    detail.variant.qe* last)
  {
    return logical_which == 0 ? (AffineTransform*) storage : (AffineTransform*) null;
  }

  /// <summary>
  /// Returns null for every input.
  /// </summary>
  internal static unsafe AffineTransform* GetNullAffineTransform(
    int internalWhich,
    detail.variant.bap* visitor,
    void* storage,
    detail.variant.apply_visitor_unrolled* unrolled,
    di.has_fallback_type_ fallback,
    int step)
  {
    return (AffineTransform*) null;
  }

  /// <summary>
  /// Returns storage reinterpreted as an AffineTransform. The separate t parameter is not read.
  /// </summary>
  internal static unsafe AffineTransform* GetAffineTransformFromStorage(
    int internal_which,
    detail.variant.bap* visitor,
    void* storage,
    AffineTransform* t,
    di.has_fallback_type_ fallback,
    int step)
  {
    return (AffineTransform*) storage;
  }

  internal static unsafe AffineTransform* GetNullAffineTransformVisit(
    int internalWhich,
    int logicalWhich,
    detail.variant.bap* visitor,
    void* storage,
    mpl.dk tag,
    di.has_fallback_type_ fallback,
    mpl.qj* first,
    detail.variant.qk* last)
  {
    return (AffineTransform*) null;
  }

  internal static unsafe AffineTransform* NullAffineTransform() => (AffineTransform*) null;

  /// <summary>
  /// Returns storage, while the operand argument is not read.
  /// </summary>
  internal static unsafe AffineTransform* GetAffineTransformStorage(
    int which,
    detail.variant.bap* visitor,
    void* storage,
    AffineTransform* operand,
    mpl.dk tag)
  {
    return (AffineTransform*) storage;
  }

  /// <summary>
  /// Returns operand unchanged. The visitor and the int are not read.
  /// </summary>
  internal static unsafe AffineTransform* ReturnOperand(
    detail.variant.bap* visitor,
    AffineTransform* operand,
    int unused)
  {
    return operand;
  }

  internal static unsafe AffineTransform* ReturnOperand(detail.variant.ban* visitor, AffineTransform* operand)
  {
    return operand;
  }

  internal static unsafe AffineTransform* Identity2(AffineTransform* v) => v;

  /// <summary>
  /// Forms a pair with SetAffineTransform: Set writes v into the first slot and returns the
  /// wrapper, and Read returns that same address.
  /// </summary>
  internal static unsafe AffineTransform* ReadAffineTransform(detail.baq* pointer) => *(AffineTransform**) pointer;

  internal static unsafe detail.baq* SetAffineTransform(detail.baq* pointer, AffineTransform* v)
  {
    *(long*) pointer = (long) v;
    return pointer;
  }

  internal static unsafe AffineTransform* Identity(AffineTransform* v, int unused) => v;

  /// <summary>
  /// Returns null for every iterator, and the iterator is not read.
  /// </summary>
  internal static unsafe _Container_base0* NullContainerBase(_Iterator_base0* iterator) => (_Container_base0*) null;

  /// <summary>
  /// Reinterprets exifData as a gm and passes it with target to mab. target is then returned for
  /// chaining.
  /// </summary>
  internal static unsafe go* CopyExifDataForward(ExifData* exifData, go* target)
  {
    mab((gm*) exifData, target);
    return target;
  }

  /// <summary>
  /// Has the same shape as CopyExifDataForward but calls maa instead of mab.
  /// </summary>
  internal static unsafe go* CopyExifDataBackward(ExifData* exifData, go* target)
  {
    maa((gm*) exifData, target);
    return target;
  }

  /// <summary>
  /// RLE and LZV map to the members of the same name. Every other value, whether or not it is
  /// defined, becomes NO.
  /// </summary>
  internal static CompressionType ToCompressionType(ExportCompressionTypeEnum compression)
  {
    switch (compression)
    {
      case ExportCompressionTypeEnum.RLE:
        return CompressionType.RLE;
      case ExportCompressionTypeEnum.LZV:
        return CompressionType.LZV;
      default:
        return CompressionType.NO;
    }
  }
}
