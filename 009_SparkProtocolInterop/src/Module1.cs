/*
 * Connects managed code to native C++ objects reached through raw pointers, treating the first 8
 * bytes of most native structures as a single pointer-sized word. Copy methods duplicate that word
 * from a source into a target and return the target so calls can chain. Free methods hand a block
 * address and a fixed size constant to Deallocate, reading the address either from a holder's
 * first word or from a node pointer given directly. Delete methods run a destructor and release
 * memory only when bit 0 of their flags is set. Certificate wrappers guard native calls on a
 * nonzero inner pointer, and the GCHandle helpers recover or replace managed Session and Module
 * objects kept in native slots.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Copies only the first 8 bytes of source into target, reading and writing both as a long. The
    /// rest of either structure is untouched and no ownership moves, so afterwards both sides hold
    /// the same word. The target is returned so the call can be chained. Every Copy* method below
    /// has this same body and differs only in its pointer types.
    /// </summary>
    internal unsafe static std.BucketRef* CopyBucketRef(std.BucketSource* source, std.BucketRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.NodeRef* CopyNodeRef(std.NodeSource* source, std.NodeRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Adds nothing beyond forwarding to ReleaseNodeSource. The other Destroy*Source and
    /// Destroy*Record methods that call a Release* routine follow the same one-call pattern.
    /// </summary>
    internal unsafe static void DestroyNodeSource(std.NodeSource* source)
    {
        ReleaseNodeSource(source);
    }

    internal unsafe static std.KeyRef* CopyKeyRef(std.KeySource* source, std.KeyRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void DestroyKeySource(std.KeySource* source)
    {
        ReleaseKeySource(source);
    }

    internal unsafe static std.HashRef* CopyHashRef(std.HashSource* source, std.HashRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.CompareRef* CopyCompareRef(std.CompareSource* source, std.CompareRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Reads the native object address stored in the key's first 8 bytes and passes that value, not
    /// the key's own address, to FreeNativeObject.
    /// </summary>
    internal unsafe static void FreeMarshalKey(MarshalKey* key)
    {
        FreeNativeObject(*(long*)key);
    }

    internal unsafe static DigestCell* CopyCacheCell(std.CacheSource* source, DigestCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.MapRef* CopyMapRef(std.MapSource* source, std.MapRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.FlagRef* CopyFlagRef(std.FlagSource* source, std.FlagRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// The block freed is the one whose address sits in the holder's first 8 bytes, not the holder
    /// itself. The constant 64 goes to Deallocate unchanged.
    /// </summary>
    internal unsafe static void FreeDequeNode(DequeNode* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    /// <summary>
    /// Dereferences the holder to get the stored block address, then frees it with the constant 32.
    /// FreeListNode passes the same 32 for a node given directly, so the two release paths for list
    /// blocks stay in step only while these constants match.
    /// </summary>
    internal unsafe static void FreeListNodeHolder(std.ListNodeHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    /// <summary>
    /// The body is the same as the CopyNodeRef above. C# picks between the two overloads by target
    /// type, NodeIterator here versus NodeRef there.
    /// </summary>
    internal unsafe static std.NodeIterator* CopyNodeRef(std.NodeSource* source, std.NodeIterator* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.KeyIterator* CopyKeyRef(std.KeySource* source, std.KeyIterator* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeTreeNodeHolder(std.TreeNodeHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    /// <summary>
    /// Map blocks use 72 both here and in FreeMapNode. Each holder/node pair with matching names in
    /// this class passes one shared constant, for example Hash with 80, Set with 64 and Uuid with
    /// 48.
    /// </summary>
    internal unsafe static void FreeMapNodeHolder(std.MapNodeHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 72ul);
    }

    internal unsafe static CacheAnchor* CopyCacheCell(std.CacheSource* source, CacheAnchor* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeHashNodeHolder(std.HashNodeHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 80ul);
    }

    internal unsafe static void FreeSetNodeHolder(std.SetNodeHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    /// <summary>
    /// Unlike the holder frees, this releases the node pointer itself and never reads the holder
    /// argument. Any holder value, null included, leads to the same call.
    /// </summary>
    internal unsafe static void FreeListNode(std.ListNodeHolder* holder, std.ListNode* node)
    {
        Deallocate((void*)node, 1ul, 32ul);
    }

    internal unsafe static void FreeTreeNode(std.TreeNodeHolder* holder, std.TreeNode* node)
    {
        Deallocate((void*)node, 1ul, 32ul);
    }

    internal unsafe static void FreeMapNode(std.MapNodeHolder* holder, std.MapNode* node)
    {
        Deallocate((void*)node, 1ul, 72ul);
    }

    internal unsafe static void FreeHashNode(std.HashNodeHolder* holder, std.HashNode* node)
    {
        Deallocate((void*)node, 1ul, 80ul);
    }

    internal unsafe static void FreeSetNode(std.SetNodeHolder* holder, std.SetNode* node)
    {
        Deallocate((void*)node, 1ul, 64ul);
    }

    /// <summary>
    /// Stores the address held in value, not the characters behind it, into the record's first 8
    /// bytes. Nothing is copied, so the record only stays meaningful while the pointed-to data is
    /// alive. StoreUuidPointer, StoreStringPointer and the other Store* methods work the same way.
    /// </summary>
    internal unsafe static WidePointerRecord* StoreWidePointer(WidePointerRecord* record, ushort* value)
    {
        *(long*)record = (long)value;
        return record;
    }

    internal unsafe static void delete(void* pointer, ulong size)
    {
    }

    internal unsafe static UuidPointerRecord* StoreUuidPointer(UuidPointerRecord* record, boost.uuids.uuid* value)
    {
        *(long*)record = (long)value;
        return record;
    }

    /// <summary>
    /// Never reads the comparer object. The ordering comes entirely from UuidLess(left, right), and
    /// its result is returned unchanged as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CompareUuids(std.UuidComparer* comparer, boost.uuids.uuid* left, boost.uuids.uuid* right)
    {
        return UuidLess(left, right);
    }

    /// <summary>
    /// Move-style assignment. When target and right are different objects, TidyString first clears
    /// target's current content and then MoveString brings over right's content. The address check
    /// matters: if both pointers are equal, clearing first would wipe the very string about to be
    /// moved from. On self-assignment nothing changes and target is returned as is.
    /// </summary>
    internal unsafe static std.NativeString* AssignString(std.NativeString* target, std.NativeString* right)
    {
        if ((IntPtr)target != (IntPtr)right)
        {
            TidyString(target, true, 0ul);
            MoveString(target, right);
        }
        return target;
    }

    internal unsafe static void FreeUuidNode(std.UuidNodeHolder* holder, std.UuidNode* node)
    {
        Deallocate((void*)node, 1ul, 48ul);
    }

    internal unsafe static void FreeUuidNodeHolder(std.UuidNodeHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 48ul);
    }

    internal unsafe static std.IteratorRef* CopyIteratorRef(std.IteratorSource* source, std.IteratorRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// The pointer is reused unchanged as a CountedBase*, so DestroyCountedBase works on the same
    /// address. This relies on the counted base starting at the record's own address.
    /// DestroyGcKeyRecord below depends on the same layout.
    /// </summary>
    internal unsafe static void DestroyGcRecord(GcRecord* record)
    {
        DestroyCountedBase((std.CountedBase*)record);
    }

    internal unsafe static void DestroyGcKeyRecord(GcKeyRecord* record)
    {
        DestroyCountedBase((std.CountedBase*)record);
    }

    /// <summary>
    /// Builds a default iterator tag only so the tagged FindCharTagged overload can be called.
    /// First, last and value reach it unchanged, and its result comes back as is.
    /// </summary>
    internal unsafe static sbyte* FindChar(sbyte* first, sbyte* last, sbyte* value)
    {
        std.IteratorTag tag = default(std.IteratorTag);
        return FindCharTagged(first, last, value, tag);
    }

    /// <summary>
    /// Hands the sentry's own address to DestroySentryBase as its base type, so the base part is
    /// torn down in place.
    /// </summary>
    internal unsafe static void DestroySentry(std.OutputStream.sentry* sentry)
    {
        DestroySentryBase((std.OutputStream._Sentry_base*)sentry);
    }

    internal unsafe static void ClearStringBuffer(std.StringBuffer._Bxty* buffer)
    {
    }

    internal unsafe static void ClearStringStorage(std.StringStorage* storage)
    {
    }

    internal unsafe static void ClearStringPointer(std.StringPointerOwner* owner, sbyte** pointer)
    {
    }

    internal unsafe static HexCell* CopyHexCell(std.HexSource* source, HexCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Releases the block referenced by the holder's first word, using the constant 48.
    /// </summary>
    internal unsafe static void FreeHashZone(HashZone* holder)
    {
        Deallocate(*(long*)holder, 1ul, 48ul);
    }

    internal unsafe static void FreeIndexHolder(std.IndexHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 96ul);
    }

    internal unsafe static std.IndexRef* CopyIndexRef(std.IndexSource* source, std.IndexRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.ChainRef* CopyChainRef(std.ChainSource* source, std.ChainRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.FrameRef* CopyFrameRef(std.FrameSource* source, std.FrameRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static JumpYard* CopyJumpYard(std.YardSource* source, JumpYard* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static KeyLink* CopyKeyLink(std.LinkSource* source, KeyLink* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.MarkRef* CopyMarkRef(std.MarkSource* source, std.MarkRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static KeyPath* CopyKeyPath(std.PathSource* source, KeyPath* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.RowRef* CopyRowRef(std.RowSource* source, std.RowRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static JumpWell* CopyJumpWell(std.WellSource* source, JumpWell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static KeyWindow* CopyKeyWindow(std.WindowSource* source, KeyWindow* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static KeyExit* CopyKeyExit(std.ExitSource* source, KeyExit* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static LeadDesc* CopyLeadDesc(std.LeadSource* source, LeadDesc* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeListItem(ListItem* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeLeafJoin(LeafJoin* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeLockKey(LockKey* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeMapHolder(std.MapHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    internal unsafe static void FreeWideHolder(std.WideHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 128ul);
    }

    internal unsafe static void FreeNameHolder(std.NameHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    internal unsafe static void FreePathHolder(std.PathHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    internal unsafe static void FreePathNode(std.PathHolder* holder, std.PathNode* node)
    {
        Deallocate((void*)node, 1ul, 64ul);
    }

    /// <summary>
    /// Destroys the preference with DestroyStatusesPreference, then releases its storage with
    /// delete and size 88 only when bit 0 of flags is set. For example, flags 1 or 3 free the
    /// memory, while flags 0 or 2 destroy the object but leave its memory alone. Either way the
    /// same pointer is returned.
    /// </summary>
    internal unsafe static void* DeleteStatusesPreference(statuses_preference_t* preference, uint flags)
    {
        DestroyStatusesPreference(preference);
        // Only the lowest bit is tested, so the other bits of flags have no effect on whether
        // memory is released.
        if ((flags & 1u) != 0u)
        {
            delete((void*)preference, 88ul);
        }
        return (void*)preference;
    }

    /// <summary>
    /// Always returns null, whatever counter and type are supplied, so no deleter is found for any
    /// type.
    /// </summary>
    internal unsafe static void* GetDeleter(std._Ref_count_base* counter, type_info* type)
    {
        return null;
    }

    internal unsafe static void FreeObjectHolder(std.ObjectHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    internal unsafe static std.EntryRef* CopyEntryRef(std.EntrySource* source, std.EntryRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static AqCell* CopyAqCell(std.CellSource* source, AqCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeOwnerHandle(OwnerHandle* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeOpKey(OpKey* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    /// <summary>
    /// Shares its name with the KeyWindow copy above but targets JumpCell. Both write the same 8
    /// bytes, so only the declared target type tells them apart. The other same-named overloads
    /// later on, such as CopyAqCell, CopyOwnerCell and CopyQueueCell, differ in the same way.
    /// </summary>
    internal unsafe static JumpCell* CopyKeyWindow(std.WindowSource* source, JumpCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeOpPacket(OpPacket* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static std.ItemRef* CopyItemRef(std.ItemSource* source, std.ItemRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Copy-style assignment. For distinct strings, AssignSubstring copies from offset 0 with
    /// ulong.MaxValue as the count, which asks for everything from the start onward. Equal pointers
    /// skip the call, so a string assigned to itself is not rewritten from its own buffer. The
    /// target is returned for chaining.
    /// </summary>
    internal unsafe static std.NativeString* AssignStringCopy(std.NativeString* target, std.NativeString* right)
    {
        if ((IntPtr)target != (IntPtr)right)
        {
            AssignSubstring(target, right, 0ul, ulong.MaxValue);
        }
        return target;
    }

    /// <summary>
    /// Forwards to ReleaseItemSource with the same pointer and adds no checks of its own.
    /// </summary>
    internal unsafe static void DestroyItemSource(std.ItemSource* source)
    {
        ReleaseItemSource(source);
    }

    internal unsafe static void FreeNameYard(NameYard* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeNodeWindow(NodeWindow* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static OwnerCell* CopyOwnerCell(std.OwnerSource* source, OwnerCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static OyCell* CopyOyCell(std.PairSource* source, OyCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static QueueCell* CopyQueueCell(std.QueueSource* source, QueueCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static RouteCell* CopyRouteCell(std.RouteSource* source, RouteCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static ViewCell* CopyAqCell(std.CellSource* source, ViewCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static OffsetCell* CopyOwnerCell(std.OwnerSource* source, OffsetCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static PairCell* CopyOyCell(std.PairSource* source, PairCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeProbeRecord(ProbeRecord* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreePoolObject(PoolObject* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static AmountCell* CopyQueueCell(std.QueueSource* source, AmountCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static AoCell* CopyRouteCell(std.RouteSource* source, AoCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreePlaceMark(PlaceMark* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreePeekKey(PeekKey* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    /// <summary>
    /// Returns how many UTF-16 code units a buffer of count bytes needs after conversion, plus one
    /// slot for a terminating null. For example, five ASCII bytes convert to 5 code units, so 6 is
    /// returned. When count is 0 the conversion reports 0, the failure check is skipped, and the
    /// result is 0 + 1 = 1.
    /// </summary>
    internal unsafe static ulong GetWideCharCount(sbyte* text, ulong count)
    {
        // The Win32 MultiByteToWideChar call takes the byte count as a 32-bit int. Anything above
        // int.MaxValue is therefore rejected before the (int) cast below could wrap it to a
        // negative length.
        if (count > 2147483647ul)
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        // Passing a null output buffer with size 0 puts MultiByteToWideChar in sizing mode: it
        // reports the required length and writes nothing.
        ulong length = (ulong)MultiByteToWideChar(3u, 0u, text, (int)count, null, 0);
        // A zero result for nonempty input means the bytes could not be converted under the chosen
        // code page, so this raises an exception instead of returning a bogus size of 1.
        if (length == 0ul && count != 0ul)
        {
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        return length + 1ul;
    }

    internal unsafe static void FreeMarshalLink(MarshalLink* link)
    {
        FreeNativeObject(*(long*)link);
    }

    internal unsafe static QueueBlock* CopyQueueBlock(std.BlockSource* source, QueueBlock* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeQueueDesc(QueueDesc* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static PartZone* CopyQueueBlock(std.BlockSource* source, PartZone* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Frees the node directly with the constant 32. The QueueHead argument is not read.
    /// </summary>
    internal unsafe static void FreeQueueNode(QueueHead* holder, NativeBlock32Slot06* node)
    {
        Deallocate((void*)node, 1ul, 32ul);
    }

    /// <summary>
    /// Uses the same destroy-then-maybe-free pattern as DeleteStatusesPreference.
    /// DestroyDiscoveryEntry always runs, and the 296 size goes to delete only when bit 0 of flags
    /// is set.
    /// </summary>
    internal unsafe static void* DeleteDiscoveryEntry(Spark.Protocol.Packets.Device.Discovery.discovery_entry_t* entry, uint flags)
    {
        DestroyDiscoveryEntry(entry);
        if ((flags & 1u) != 0u)
        {
            delete((void*)entry, 296ul);
        }
        return (void*)entry;
    }

    internal unsafe static std.RecordRef* CopyRecordRef(std.RecordSource* source, std.RecordRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.StatusRef* CopyStatusRef(std.StatusSource* source, std.StatusRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// The source is a CppRecord24Item107, and only its first word is copied into the TreeRef.
    /// DestroyTreeRecord below releases that same record type through ReleaseTreeRecord.
    /// </summary>
    internal unsafe static std.TreeRef* CopyTreeRef(CppRecord24Item107* source, std.TreeRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void DestroyTreeRecord(CppRecord24Item107* record)
    {
        ReleaseTreeRecord(record);
    }

    internal unsafe static std.RangeRef* CopyRangeRef(std.RangeSource* source, std.RangeRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.NextRef* CopyNextRef(std.NextSource* source, std.NextRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.SetRef* CopySetRef(CppRecord24Item106* source, std.SetRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void DestroySetRecord(CppRecord24Item106* record)
    {
        ReleaseSetRecord(record);
    }

    /// <summary>
    /// Status blocks use 104 here and in FreeStatusNode. Small, Table and Track blocks likewise
    /// pair 40, 88 and 96 between their holder and node frees.
    /// </summary>
    internal unsafe static void FreeStatusHolder(std.StatusHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 104ul);
    }

    internal unsafe static void FreeSmallHolder(std.SmallHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 40ul);
    }

    internal unsafe static void FreeTableHolder(std.TableHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 88ul);
    }

    internal unsafe static void FreeTrackHolder(std.TrackHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 96ul);
    }

    internal unsafe static KeyQueue* CopyKeyPath(std.PathSource* source, KeyQueue* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeStatusNode(std.StatusHolder* holder, std.StatusNode* node)
    {
        Deallocate((void*)node, 1ul, 104ul);
    }

    internal unsafe static void FreeSmallNode(std.SmallHolder* holder, std.SmallNode* node)
    {
        Deallocate((void*)node, 1ul, 40ul);
    }

    internal unsafe static void FreeTableNode(std.TableHolder* holder, std.TableNode* node)
    {
        Deallocate((void*)node, 1ul, 88ul);
    }

    internal unsafe static void FreeTrackNode(std.TrackHolder* holder, std.TrackNode* node)
    {
        Deallocate((void*)node, 1ul, 96ul);
    }

    /// <summary>
    /// Records the address of the native string, not a copy of its text. The record shares the
    /// string's lifetime rather than owning a separate copy.
    /// </summary>
    internal unsafe static StringPointerRecord* StoreStringPointer(StringPointerRecord* record, std.NativeString* value)
    {
        *(long*)record = (long)value;
        return record;
    }

    internal unsafe static ProtocolNamePointerRecord* StoreProtocolNamePointer(ProtocolNamePointerRecord* record, Spark.Protocol.Packets.Device.networkprotocolname_t* value)
    {
        *(long*)record = (long)value;
        return record;
    }

    /// <summary>
    /// Destroys the IPv4 interface object and frees it with size 96 only if bit 0 of flags is set.
    /// The pointer is returned whether or not memory was released.
    /// </summary>
    internal unsafe static void* DeleteNetworkInterface(Spark.Protocol.Packets.Device.networkinterface_IPV4_t* networkInterface, uint flags)
    {
        DestroyNetworkInterface(networkInterface);
        if ((flags & 1u) != 0u)
        {
            delete((void*)networkInterface, 96ul);
        }
        return (void*)networkInterface;
    }

    /// <summary>
    /// Builds empty index-tuple tags for both halves and lets ConstructPairFromTuples build pair
    /// from first and second. The piecewise tag parameter is not forwarded. The call passes
    /// secondIndices ahead of firstIndices, and that order has to stay aligned with the callee's
    /// parameters.
    /// </summary>
    internal unsafe static Record004* ConstructPair(Record004* pair, std.piecewise_construct_t tag, StringPointerRecord* first, std.SecondTuple* second)
    {
        std.FirstIndices firstIndices = default(std.FirstIndices);
        std.SecondIndices secondIndices = default(std.SecondIndices);
        ConstructPairFromTuples(pair, first, second, secondIndices, firstIndices);
        return pair;
    }

    internal unsafe static void ClearWideBuffer(std.WideStringBuffer._Bxty* buffer)
    {
    }

    internal unsafe static void ClearWideStorage(std.WideStringStorage* storage)
    {
    }

    internal unsafe static std.BufferRef* CopyBufferRef(NativeBuffer* source, std.BufferRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Forwards to ReleaseNativeBuffer. The two CopyBufferRef overloads next to it only copy the
    /// buffer's first word into a BufferRef or a BufferIterator.
    /// </summary>
    internal unsafe static void DestroyNativeBuffer(NativeBuffer* buffer)
    {
        ReleaseNativeBuffer(buffer);
    }

    internal unsafe static std.BufferIterator* CopyBufferRef(NativeBuffer* source, std.BufferIterator* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// The slot's first 8 bytes hold the IntPtr form of a GCHandle. The explicit IntPtr-to-GCHandle
    /// conversion recovers the handle, and its Target is cast to Session. A zero slot value makes
    /// that conversion throw InvalidOperationException. A Target of another type throws
    /// InvalidCastException, while a null Target returns null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Spark.Protocol.Interop.Gateway.Session GetSession(NativeHandleSlot* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        return (Spark.Protocol.Interop.Gateway.Session)handle.Target;
    }

    /// <summary>
    /// Works the same way as GetSession, but casts the handle's Target to Module.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Spark.Protocol.Interop.Gateway.Module GetModule(NativeHandleSlotRef* slot)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        return (Spark.Protocol.Interop.Gateway.Module)handle.Target;
    }

    /// <summary>
    /// Retargets the existing GCHandle in place instead of allocating a new one. The value stored
    /// in the slot stays the same, so later GetModule calls on this slot return module. The slot is
    /// returned for chaining.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static NativeHandleSlotRef* SetModule(NativeHandleSlotRef* slot, Spark.Protocol.Interop.Gateway.Module module)
    {
        IntPtr pointer = new IntPtr(*(long*)slot);
        GCHandle handle = (GCHandle)pointer;
        // Setting Target on this copy of the handle struct still changes the shared underlying
        // handle, because GCHandle is only a wrapper around the handle's IntPtr.
        handle.Target = (object)module;
        return slot;
    }

    internal unsafe static VentCell* CopyVentCell(std.VentSource* source, VentCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeVectorFrame(VectorFrame* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeWatchHolder(std.WatchHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 48ul);
    }

    internal unsafe static void FreeWriteHolder(std.WriteHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 48ul);
    }

    internal unsafe static void FreeWatchNode(std.WatchHolder* holder, std.WatchNode* node)
    {
        Deallocate((void*)node, 1ul, 48ul);
    }

    internal unsafe static std.ValueRef* CopyValueRef(std.ValueSource* source, std.ValueRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeWriteNode(std.WriteHolder* holder, std.WriteNode* node)
    {
        Deallocate((void*)node, 1ul, 48ul);
    }

    internal unsafe static std.VisitRef* CopyVisitRef(std.VisitSource* source, std.VisitRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Wait blocks pass 72 both here and in FreeWaitHolder below. Watch and Write blocks pair 48
    /// the same way.
    /// </summary>
    internal unsafe static void FreeWaitNode(std.WaitHolder* holder, std.WaitNode* node)
    {
        Deallocate((void*)node, 1ul, 72ul);
    }

    internal unsafe static void FreeWaitHolder(std.WaitHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 72ul);
    }

    internal unsafe static std.WeightRef* CopyWeightRef(std.WeightSource* source, std.WeightRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static MarkerCell* CopyLeadDesc(std.LeadSource* source, MarkerCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static XJumpCell* CopyXJumpCell(std.XJumpSource* source, XJumpCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeXmitMark(XmitMark* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static LatchCell* CopyKeyExit(std.ExitSource* source, LatchCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Destroys the alarm packet through its InterModulePacket base by reusing the same address.
    /// Every alarm Destroy* method down to DestroyNearbyAlarmForResourceAnswer does the same, so
    /// each relies on the base part starting at the packet's own address.
    /// </summary>
    internal unsafe static void DestroyAlarmStatus(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmStatus* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmAssignRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmAssignAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmBeingManaged(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmBeingManagedAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManagedAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmAckRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmAckAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyUserAlarmsQueryRequest(Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyUserAlarmsQueryAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmsHistoryQueryRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmsHistoryQueryRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmsHistoryQueryAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmsHistoryQueryAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmsQueryRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmsQueryRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyAlarmsQueryAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmsQueryAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyActivateAlarmRequest(Spark.Protocol.cppWrapper.Packets.Alarms.ActivateAlarmRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyActivateAlarmAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.ActivateAlarmAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyNearbyAlarmForResourceRequest(Spark.Protocol.cppWrapper.Packets.Alarms.NearbyAlarmForResourceRequest* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    internal unsafe static void DestroyNearbyAlarmForResourceAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.NearbyAlarmForResourceAnswer* packet)
    {
        DestroyInterModulePacket((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet);
    }

    /// <summary>
    /// The wrapper's first 8 bytes hold the native certificate pointer. When that word is zero, no
    /// native call is made and false is returned. Otherwise NativeCertificateStore's result is
    /// returned unchanged. The other certificate methods below that take a wrapper pointer use the
    /// same zero guard.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateStore(Spark.Protocol.cppWrapper.Certificate* certificate, std.NativeString* filename)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateStore(*(long*)certificate, filename);
        }
        return false;
    }

    /// <summary>
    /// With no native certificate present the reset is skipped. Because the method returns nothing,
    /// callers cannot tell a skipped reset from a performed one.
    /// </summary>
    internal unsafe static void CertificateReset(Spark.Protocol.cppWrapper.Certificate* certificate)
    {
        if ((*(long*)certificate) != 0L)
        {
            NativeCertificateReset(*(long*)certificate);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateIsValid(Spark.Protocol.cppWrapper.Certificate* certificate)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateIsValid(*(long*)certificate);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateIsLoaded(Spark.Protocol.cppWrapper.Certificate* certificate)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateIsLoaded(*(long*)certificate);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateSetField(Spark.Protocol.cppWrapper.Certificate* certificate, std.NativeString* key, std.NativeString* value)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateSetField(*(long*)certificate, key, value);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateVerifyWith(Spark.Protocol.cppWrapper.Certificate* certificate, std.NativeString* filename)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateVerifyWith(*(long*)certificate, filename);
        }
        return false;
    }

    /// <summary>
    /// Unwraps both wrappers by reading their first 8 bytes. The zero check applies to certificate,
    /// and obj's native pointer is passed on as read. This overload is chosen over the filename one
    /// by the second parameter's type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateVerifyWith(Spark.Protocol.cppWrapper.Certificate* certificate, Spark.Protocol.cppWrapper.Certificate* obj)
    {
        if ((*(long*)certificate) != 0L)
        {
            Spark.Protocol.Certificate* other = (Spark.Protocol.Certificate*)(*(long*)obj);
            return NativeCertificateVerifyWith(*(long*)certificate, other);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateSignWith(Spark.Protocol.cppWrapper.Certificate* certificate, std.NativeString* filename)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateSignWith(*(long*)certificate, filename);
        }
        return false;
    }

    /// <summary>
    /// Follows the same unwrapping as the certificate-to-certificate VerifyWith, but calls
    /// NativeCertificateSignWith with the other certificate's native pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateSignWith(Spark.Protocol.cppWrapper.Certificate* certificate, Spark.Protocol.cppWrapper.Certificate* obj)
    {
        if ((*(long*)certificate) != 0L)
        {
            Spark.Protocol.Certificate* other = (Spark.Protocol.Certificate*)(*(long*)obj);
            return NativeCertificateSignWith(*(long*)certificate, other);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateLoad(Spark.Protocol.cppWrapper.Certificate* certificate, std.NativeString* filename)
    {
        if ((*(long*)certificate) != 0L)
        {
            return NativeCertificateLoad(*(long*)certificate, filename);
        }
        return false;
    }

    /// <summary>
    /// Takes two file names and no wrapper, so there is no pointer to guard. The native routine's
    /// result is returned directly. The SignWith overload below has the same shape.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateVerifyWith(
        std.NativeString* filename1,
        std.NativeString* filename2)
    {
        return NativeCertificateVerifyWith(filename1, filename2);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CertificateSignWith(
        std.NativeString* filename1,
        std.NativeString* filename2)
    {
        return NativeCertificateSignWith(filename1, filename2);
    }

    /// <summary>
    /// Destroys the native certificate and frees its memory with size 56 only when bit 0 of flags
    /// is set. This is the native object itself, not the wrapper whose first word the methods above
    /// read.
    /// </summary>
    internal unsafe static void* DeleteCertificate(Spark.Protocol.Certificate* certificate, uint flags)
    {
        DestroyCertificate(certificate);
        if ((flags & 1u) != 0u)
        {
            delete((void*)certificate, 56ul);
        }
        return (void*)certificate;
    }

    /// <summary>
    /// Makes a fresh native call every time. Nothing is cached on the managed side, so the value
    /// always comes from NativeGetLevel.
    /// </summary>
    internal static int GetLevel()
    {
        return NativeGetLevel();
    }

    /// <summary>
    /// Passes level unchanged. There is no range check here, so any int value, negatives included,
    /// reaches NativeSetLevel.
    /// </summary>
    internal static void SetLevel(int level)
    {
        NativeSetLevel(level);
    }

    internal unsafe static std.AdapterRef* CopyAdapterRef(std.AdapterSource* source, std.AdapterRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static AccessYard* CopyAccessYard(std.AccessSource* source, AccessYard* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static AdaptCell* CopyAdaptCell(std.AdaptSource* source, AdaptCell* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void FreeAdjustRecord(AdjustRecord* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeAdaptKey(AdaptKey* holder)
    {
        Deallocate(*(long*)holder, 1ul, 32ul);
    }

    internal unsafe static void FreeAuditHolder(std.AuditHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    internal unsafe static void FreeAwaitHolder(std.AwaitHolder* holder)
    {
        Deallocate(*(long*)holder, 1ul, 64ul);
    }

    internal unsafe static AccessCore* CopyAdaptCell(std.AdaptSource* source, AccessCore* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static std.DetailRef* CopyDetailRef(std.DetailSource* source, std.DetailRef* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal unsafe static void ResetDetailPointer(std.DetailOwner* owner, std.DetailEntry** pointer)
    {
    }

    internal unsafe static EntityUuidPointerRecord* StoreEntityUuidPointer(EntityUuidPointerRecord* record, boost.uuids.uuid* value)
    {
        *(long*)record = (long)value;
        return record;
    }

    /// <summary>
    /// Destroys the module and, when bit 0 of flags is set, frees it with size 120.
    /// DeleteConfiguredModule, DeleteEntity, DeleteBlacklistRule and DeleteAuthority below repeat
    /// this pattern with sizes 144, 232, 72 and 40.
    /// </summary>
    internal unsafe static void* DeleteAvailableModule(Spark.Protocol.Node.AvailableModule* module, uint flags)
    {
        DestroyAvailableModule(module);
        if ((flags & 1u) != 0u)
        {
            delete((void*)module, 120ul);
        }
        return (void*)module;
    }

    internal unsafe static void* DeleteConfiguredModule(Spark.Protocol.Node.ConfiguredModule* module, uint flags)
    {
        DestroyConfiguredModule(module);
        if ((flags & 1u) != 0u)
        {
            delete((void*)module, 144ul);
        }
        return (void*)module;
    }

    internal unsafe static void* DeleteEntity(Spark.Protocol.Node.Entity* entity, uint flags)
    {
        DestroyEntity(entity);
        if ((flags & 1u) != 0u)
        {
            delete((void*)entity, 232ul);
        }
        return (void*)entity;
    }

    internal unsafe static void* DeleteBlacklistRule(Spark.Protocol.Node.BlacklistRule* rule, uint flags)
    {
        DestroyBlacklistRule(rule);
        if ((flags & 1u) != 0u)
        {
            delete((void*)rule, 72ul);
        }
        return (void*)rule;
    }

    internal unsafe static void* DeleteAuthority(Spark.Protocol.Node.Authority* authority, uint flags)
    {
        DestroyAuthority(authority);
        if ((flags & 1u) != 0u)
        {
            delete((void*)authority, 40ul);
        }
        return (void*)authority;
    }

    /// <summary>
    /// Reuses the block's address as a NativeBlock16Slot022 and releases it through
    /// ReleaseNativeBlock022. DestroySettingBlock below follows the same pattern with the 020
    /// variants.
    /// </summary>
    internal unsafe static void DestroyConfigBlock(std.ConfigBlock* block)
    {
        ReleaseNativeBlock022((NativeBlock16Slot022*)block);
    }

    internal unsafe static void DestroySettingBlock(std.SettingBlock* block)
    {
        ReleaseNativeBlock020((NativeBlock16Slot020*)block);
    }
}
