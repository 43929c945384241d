/*
 * Converts the puzzle data tree to and from the protobuf binary wire format without reflection,
 * using one Write and one Read method per data type. A Root holds options, user data and three
 * arrays of packages, each package holds levels, and each level holds map rows and hints. Writers
 * walk the tree top-down and nest each child as a length-delimited sub-message. Readers loop over
 * field headers and create their object only when it is first needed. The TypeModel overrides at
 * the end route a type to the matching pair through its index in knownTypes.
 */
using Data;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;


#pragma warning disable CS1591, CS0612, CS3021, CS1607
/// <summary>
/// Serializer model for the Data types: the base TypeModel calls GetKeyImpl to get a type's key,
/// then Serialize or Deserialize with that key, so every key must pick the method pair for the same
/// type.
/// </summary>
public sealed class DataBuilder : global::ProtoBuf.Meta.TypeModel
{
    public DataBuilder()
    {
    }
    /// <summary>
    /// The position in this array is the key used by GetKeyImpl, Serialize and Deserialize: Hint is
    /// 0 and UserData is 5. Reordering or inserting entries means renumbering both switch
    /// statements to match.
    /// </summary>
    private static readonly System.Type[] knownTypes = new System.Type[] {
    typeof(global::Data.Hint),
    typeof(global::Data.Level),
    typeof(global::Data.Options),
    typeof(global::Data.Package),
    typeof(global::Data.Root),
    typeof(global::Data.UserData),
        };
    /// <summary>
    /// Writes a Hint as up to three varint fields: 1 is hintType, 2 is x and 3 is y. Any field
    /// equal to zero is left out of the output.
    /// </summary>
    private static void Write(global::Data.Hint obj, ProtoWriter dest)
    {
        // Only the exact Hint type is accepted, because a subclass's extra members would be
        // dropped without notice. ThrowUnexpectedSubtype raises an error instead.
        if (obj.GetType() != typeof(global::Data.Hint)) ThrowUnexpectedSubtype(typeof(global::Data.Hint), obj.GetType());
        var tmp0 = obj.hintType;
        // Zero is omitted to save space. A hint with hintType 0, x 3 and y 0 is written as field 2
        // only. On reading, the absent fields keep whatever value the object already has.
        if (tmp0 != default(int))
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp0, dest);
        }
        var tmp1 = obj.x;
        if (tmp1 != default(int))
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp1, dest);
        }
        var tmp2 = obj.y;
        if (tmp2 != default(int))
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp2, dest);
        }
    }
    /// <summary>
    /// Reads Hint fields until the current message or sub-message ends. If obj is non-null, the
    /// values are merged into it; otherwise a new Hint is created.
    /// </summary>
    private static global::Data.Hint Read(global::Data.Hint obj, ProtoReader source)
    {
        int fieldNumber;
        // ReadFieldHeader returns 0 at the end of the enclosing message, which ends the loop.
        // Inside a sub-item, that end is the limit set by StartSubItem.
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            int x;
            switch (fieldNumber)
            {
                case 1:
                    // The object is created on the first field seen, and NoteObject registers it
                    // with the reader before any value is assigned.
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Hint(), source);
                    x = source.ReadInt32();
                    obj.hintType = x;
                    break;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Hint(), source);
                    x = source.ReadInt32();
                    obj.x = x;
                    break;
                case 3:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Hint(), source);
                    x = source.ReadInt32();
                    obj.y = x;
                    break;
                // Unknown field numbers are skipped rather than rejected, so data carrying fields
                // this model lacks still loads.
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Hint(), source);
                    source.SkipField();
                    break;
            }
        }
        // A message with no fields still yields a fresh Hint, so this method never returns null.
        if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Hint(), source);
        return obj;
    }
    /// <summary>
    /// Writes a Level with this layout: 1 is num, 2 is moveCnt, 3 holds map rows, 4 holds hints, 5
    /// is rewardCoin and 100 is key. Zero integers and null references are left out.
    /// </summary>
    private static void Write(global::Data.Level obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Data.Level)) ThrowUnexpectedSubtype(typeof(global::Data.Level), obj.GetType());
        var tmp3 = obj.num;
        if (tmp3 != default(int))
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp3, dest);
        }
        var tmp4 = obj.moveCnt;
        if (tmp4 != default(int))
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp4, dest);
        }
        // Each map row is written as its own field-3 byte string, in array order. The receiving
        // side rebuilds the jagged array from the run of field-3 entries.
        var tmp5 = obj.map;
        if (tmp5 != null)
        {
            for (int i = 0; i < tmp5.Length; i++)
            {
                // Null rows are skipped, so a map of three rows with the middle one null reads
                // back as two rows, and the row indices shift.
                if (tmp5[i] is null) continue;
                ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                ProtoWriter.WriteBytes(tmp5[i], dest);
            }
        }
        // Each non-null hint is written as its own field-4 entry. Null hints are dropped in the
        // same way as null map rows.
        var tmp6 = obj.hint;
        if (tmp6 != null)
        {
            for (int i = 0; i < tmp6.Length; i++)
            {
                if (tmp6[i] is null) continue;
                ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                // StartSubItem and EndSubItem frame the nested Hint so that its bytes are
                // length-prefixed. The token must be passed back to close that same frame.
                var tok = ProtoWriter.StartSubItem(tmp6[i], dest);
                Write(tmp6[i], dest);
                ProtoWriter.EndSubItem(tok, dest);
            }
        }
        var tmp7 = obj.rewardCoin;
        if (tmp7 != default(int))
        {
            ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp7, dest);
        }
        // A null key is omitted, but an empty string is written, so the two stay distinct after
        // reading.
        var tmp8 = obj.key;
        if (tmp8 != null)
        {
            ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(tmp8, dest);
        }
    }
    /// <summary>
    /// Reads a Level, merging into obj if one is given. Repeated fields append to any array already
    /// present instead of replacing it.
    /// </summary>
    private static global::Data.Level Read(global::Data.Level obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            int x;
            System.Collections.Generic.List<byte[]> l;
            System.Collections.Generic.List<global::Data.Hint> l0;
            switch (fieldNumber)
            {
                case 1:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    x = source.ReadInt32();
                    obj.num = x;
                    break;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    x = source.ReadInt32();
                    obj.moveCnt = x;
                    break;
                // Field 3 collects a run of consecutive byte-string entries into a list, then
                // appends them after any rows obj.map already holds.
                case 3:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    var oldVal5 = obj.map;
                    byte[][] tmp5;
                    l = new List<byte[]>();
                    x = source.FieldNumber;
                    // TryReadFieldHeader only consumes the next header if it carries the same
                    // field number x. The loop therefore gathers one consecutive run and leaves
                    // any other field for the outer switch.
                    do
                    {
                        l.Add(ProtoReader.AppendBytes(null, source));
                    } while (source.TryReadFieldHeader(x));
                    // Old and new rows are joined into a new array. For example, 2 existing rows
                    // plus 3 read rows give an array of length 5, with the old rows at 0 to 1 and
                    // the new ones at 2 to 4. A second run of field 3 later in the message appends
                    // again.
                    var arr5b = oldVal5;
                    x = (arr5b is null) ? 0 : arr5b.Length;
                    tmp5 = new byte[x + l.Count][];
                    if (x != 0) oldVal5.CopyTo(tmp5, 0);
                    l.CopyTo(tmp5, x);
                    if (tmp5 != null) obj.map = tmp5;
                    break;
                // Hints are gathered in the same run-and-append way as map rows, but each one is
                // read as a nested sub-message.
                case 4:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    var oldVal6 = obj.hint;
                    global::Data.Hint[] tmp6;
                    l0 = new List<global::Data.Hint>();
                    x = source.FieldNumber;
                    do
                    {
                        var tmp6a0 = ProtoReader.StartSubItem(source);
                        // Passing null makes the Hint reader create a fresh Hint for every entry,
                        // so no element merges into an earlier hint.
                        var tmp6a1 = Read((global::Data.Hint)null, source);
                        ProtoReader.EndSubItem(tmp6a0, source);
                        l0.Add(tmp6a1);
                    } while (source.TryReadFieldHeader(x));
                    var arr6b = oldVal6;
                    x = (arr6b is null) ? 0 : arr6b.Length;
                    tmp6 = new global::Data.Hint[x + l0.Count];
                    if (x != 0) oldVal6.CopyTo(tmp6, 0);
                    l0.CopyTo(tmp6, x);
                    if (tmp6 != null) obj.hint = tmp6;
                    break;
                case 5:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    x = source.ReadInt32();
                    obj.rewardCoin = x;
                    break;
                // Field 100 assigns the key as read, including an empty string. The field is only
                // absent when the writer found the key null.
                case 100:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    string tmp8 = source.ReadString();
                    if (tmp8 != null) obj.key = tmp8;
                    break;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
                    source.SkipField();
                    break;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Level(), source);
        return obj;
    }
    /// <summary>
    /// Writes Options, which serializes only its key string as field 100.
    /// </summary>
    private static void Write(global::Data.Options obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Data.Options)) ThrowUnexpectedSubtype(typeof(global::Data.Options), obj.GetType());
        var tmp9 = obj.key;
        if (tmp9 != null)
        {
            ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(tmp9, dest);
        }
    }
    /// <summary>
    /// Reads Options, assigning only field 100 and skipping all other fields. The result is never
    /// null, even for an empty sub-message.
    /// </summary>
    private static global::Data.Options Read(global::Data.Options obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 100:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Options(), source);
                    string tmp0 = source.ReadString();
                    if (tmp0 != null) obj.key = tmp0;
                    break;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Options(), source);
                    source.SkipField();
                    break;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Options(), source);
        return obj;
    }
    /// <summary>
    /// Writes a Package with this layout: 1 is name, 2 is index, 3 is starCount, 50 holds levels
    /// and 100 is key. Levels are written last among the data fields but before the key.
    /// </summary>
    private static void Write(global::Data.Package obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Data.Package)) ThrowUnexpectedSubtype(typeof(global::Data.Package), obj.GetType());
        var tmp1 = obj.name;
        if (tmp1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(tmp1, dest);
        }
        var tmp2 = obj.index;
        if (tmp2 != default(int))
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp2, dest);
        }
        var tmp3 = obj.starCount;
        if (tmp3 != default(int))
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(tmp3, dest);
        }
        // Each non-null level becomes its own length-delimited field-50 entry. Null entries are
        // dropped, so level positions after them move down by one on reading.
        var tmp4 = obj.levels;
        if (tmp4 != null)
        {
            for (int i = 0; i < tmp4.Length; i++)
            {
                if (tmp4[i] is null) continue;
                ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.String, dest);
                var tok = ProtoWriter.StartSubItem(tmp4[i], dest);
                Write(tmp4[i], dest);
                ProtoWriter.EndSubItem(tok, dest);
            }
        }
        var tmp5 = obj.key;
        if (tmp5 != null)
        {
            ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(tmp5, dest);
        }
    }
    /// <summary>
    /// Reads a Package, merging into obj if one is given. The levels are appended to any existing
    /// array in the same way the Level reader appends map rows.
    /// </summary>
    private static global::Data.Package Read(global::Data.Package obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            int x;
            System.Collections.Generic.List<global::Data.Level> l;
            switch (fieldNumber)
            {
                case 1:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.name = tmp1;
                    break;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
                    x = source.ReadInt32();
                    obj.index = x;
                    break;
                case 3:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
                    x = source.ReadInt32();
                    obj.starCount = x;
                    break;
                // Each field-50 entry is read into a new Level through the Level reader. A
                // consecutive run is batched into one array extension.
                case 50:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
                    var oldVal4 = obj.levels;
                    global::Data.Level[] tmp4;
                    l = new List<global::Data.Level>();
                    x = source.FieldNumber;
                    do
                    {
                        var tmp4a0 = ProtoReader.StartSubItem(source);
                        var tmp4a1 = Read((global::Data.Level)null, source);
                        ProtoReader.EndSubItem(tmp4a0, source);
                        l.Add(tmp4a1);
                    } while (source.TryReadFieldHeader(x));
                    var arr4b = oldVal4;
                    x = (arr4b is null) ? 0 : arr4b.Length;
                    tmp4 = new global::Data.Level[x + l.Count];
                    if (x != 0) oldVal4.CopyTo(tmp4, 0);
                    l.CopyTo(tmp4, x);
                    if (tmp4 != null) obj.levels = tmp4;
                    break;
                case 100:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
                    string tmp5 = source.ReadString();
                    if (tmp5 != null) obj.key = tmp5;
                    break;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
                    source.SkipField();
                    break;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Package(), source);
        return obj;
    }
    /// <summary>
    /// Writes the Root: 1 is options and 2 is userdata as single sub-messages, then three package
    /// arrays under fields 10, 20 and 30. The field number alone tells the reader which group a
    /// package belongs to.
    /// </summary>
    private static void Write(global::Data.Root obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Data.Root)) ThrowUnexpectedSubtype(typeof(global::Data.Root), obj.GetType());
        // A null options or userdata object is omitted entirely. On reading, the corresponding
        // Root member is then left unchanged.
        var tmp0 = obj.options;
        if (tmp0 != null)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            var tok = ProtoWriter.StartSubItem(tmp0, dest);
            Write(tmp0, dest);
            ProtoWriter.EndSubItem(tok, dest);
        }
        var tmp1 = obj.userdata;
        if (tmp1 != null)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            var tok = ProtoWriter.StartSubItem(tmp1, dest);
            Write(tmp1, dest);
            ProtoWriter.EndSubItem(tok, dest);
        }
        // Normal packages use field 10. They share the Package writer with the expert and daily
        // groups, and null entries are skipped.
        var tmp2 = obj.packages;
        if (tmp2 != null)
        {
            for (int i = 0; i < tmp2.Length; i++)
            {
                if (tmp2[i] is null) continue;
                ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, dest);
                var tok = ProtoWriter.StartSubItem(tmp2[i], dest);
                Write(tmp2[i], dest);
                ProtoWriter.EndSubItem(tok, dest);
            }
        }
        // Expert packages use field 20, so their group membership survives a round trip.
        var tmp3 = obj.ExpertPackages;
        if (tmp3 != null)
        {
            for (int i = 0; i < tmp3.Length; i++)
            {
                if (tmp3[i] is null) continue;
                ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, dest);
                var tok = ProtoWriter.StartSubItem(tmp3[i], dest);
                Write(tmp3[i], dest);
                ProtoWriter.EndSubItem(tok, dest);
            }
        }
        // Daily packages use field 30.
        var tmp4 = obj.dailyPackages;
        if (tmp4 != null)
        {
            for (int i = 0; i < tmp4.Length; i++)
            {
                if (tmp4[i] is null) continue;
                ProtoWriter.WriteFieldHeader(30, global::ProtoBuf.WireType.String, dest);
                var tok = ProtoWriter.StartSubItem(tmp4[i], dest);
                Write(tmp4[i], dest);
                ProtoWriter.EndSubItem(tok, dest);
            }
        }
    }
    /// <summary>
    /// Reads a Root. Single sub-objects are merged into the existing instances, while package
    /// entries are appended to the matching group's array.
    /// </summary>
    private static global::Data.Root Read(global::Data.Root obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            global::Data.Options tmp0;
            SubItemToken tmp00;
            global::Data.UserData tmp1;
            global::Data.Package[] tmp2;
            global::Data.Package[] tmp3;
            global::Data.Package[] tmp4;
            System.Collections.Generic.List<global::Data.Package> l;
            switch (fieldNumber)
            {
                // Reading into obj.options rather than null means a second field-1 entry updates
                // the same Options instead of replacing it. The assignment only has an effect when
                // obj.options started out null.
                case 1:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
                    tmp00 = ProtoReader.StartSubItem(source);
                    var tmp0z = Read(obj.options, source);
                    ProtoReader.EndSubItem(tmp00, source);
                    tmp0 = tmp0z;
                    if (tmp0 != null) obj.options = tmp0;
                    break;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
                    tmp00 = ProtoReader.StartSubItem(source);
                    var tmp1z = Read(obj.userdata, source);
                    ProtoReader.EndSubItem(tmp00, source);
                    tmp1 = tmp1z;
                    if (tmp1 != null) obj.userdata = tmp1;
                    break;
                // The field-10 run is read as new Package objects and appended after any existing
                // normal packages.
                case 10:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
                    var oldVal2 = obj.packages;
                    l = new List<global::Data.Package>();
                    int x = source.FieldNumber;
                    do
                    {
                        var tmp2a0 = ProtoReader.StartSubItem(source);
                        var tmp2a1 = Read((global::Data.Package)null, source);
                        ProtoReader.EndSubItem(tmp2a0, source);
                        l.Add(tmp2a1);
                    } while (source.TryReadFieldHeader(x));
                    var arr2b = oldVal2;
                    x = (arr2b is null) ? 0 : arr2b.Length;
                    tmp2 = new global::Data.Package[x + l.Count];
                    if (x != 0) oldVal2.CopyTo(tmp2, 0);
                    l.CopyTo(tmp2, x);
                    if (tmp2 != null) obj.packages = tmp2;
                    break;
                // This works the same as field 10, but it extends ExpertPackages.
                case 20:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
                    var oldVal3 = obj.ExpertPackages;
                    l = new List<global::Data.Package>();
                    x = source.FieldNumber;
                    do
                    {
                        var tmp3a0 = ProtoReader.StartSubItem(source);
                        var tmp3a1 = Read((global::Data.Package)null, source);
                        ProtoReader.EndSubItem(tmp3a0, source);
                        l.Add(tmp3a1);
                    } while (source.TryReadFieldHeader(x));
                    var arr3b = oldVal3;
                    x = (arr3b is null) ? 0 : arr3b.Length;
                    tmp3 = new global::Data.Package[x + l.Count];
                    if (x != 0) oldVal3.CopyTo(tmp3, 0);
                    l.CopyTo(tmp3, x);
                    if (tmp3 != null) obj.ExpertPackages = tmp3;
                    break;
                // This works the same as field 10, but it extends dailyPackages.
                case 30:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
                    var oldVal4 = obj.dailyPackages;
                    l = new List<global::Data.Package>();
                    x = source.FieldNumber;
                    do
                    {
                        var tmp4a0 = ProtoReader.StartSubItem(source);
                        var tmp4a1 = Read((global::Data.Package)null, source);
                        ProtoReader.EndSubItem(tmp4a0, source);
                        l.Add(tmp4a1);
                    } while (source.TryReadFieldHeader(x));
                    var arr4b = oldVal4;
                    x = (arr4b is null) ? 0 : arr4b.Length;
                    tmp4 = new global::Data.Package[x + l.Count];
                    if (x != 0) oldVal4.CopyTo(tmp4, 0);
                    l.CopyTo(tmp4, x);
                    if (tmp4 != null) obj.dailyPackages = tmp4;
                    break;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
                    source.SkipField();
                    break;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Data.Root(), source);
        return obj;
    }
    /// <summary>
    /// Writes UserData, which, like Options, serializes only its key as field 100.
    /// </summary>
    private static void Write(global::Data.UserData obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Data.UserData)) ThrowUnexpectedSubtype(typeof(global::Data.UserData), obj.GetType());
        var tmp0 = obj.key;
        if (tmp0 != null)
        {
            ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(tmp0, dest);
        }
    }
    /// <summary>
    /// Reads UserData from field 100 and skips everything else. It always returns an object, never
    /// null.
    /// </summary>
    private static global::Data.UserData Read(global::Data.UserData obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 100:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.UserData(), source);
                    string tmp0 = source.ReadString();
                    if (tmp0 != null) obj.key = tmp0;
                    break;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Data.UserData(), source);
                    source.SkipField();
                    break;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Data.UserData(), source);
        return obj;
    }
    /// <summary>
    /// Returns the type's index in knownTypes, which serves as its key. A type not in the array
    /// gives -1.
    /// </summary>
    protected override int GetKeyImpl(System.Type type)
    {
        return global::System.Array.IndexOf(knownTypes, type);
    }
    /// <summary>
    /// Dispatches to the Write overload for the key from GetKeyImpl. The casts assume that value
    /// has the type listed at that index.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        switch (key)
        {
            case 0: Write((Data.Hint)value, dest); break;
            case 1: Write((Data.Level)value, dest); break;
            case 2: Write((Data.Options)value, dest); break;
            case 3: Write((Data.Package)value, dest); break;
            case 4: Write((Data.Root)value, dest); break;
            case 5: Write((Data.UserData)value, dest); break;
            // A key outside 0 to 5 writes nothing at all, with no error.
            default: break;
        }
    }
    /// <summary>
    /// Dispatches to the Read overload for the key. value is the object to merge into, or null to
    /// create a new one.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        switch (key)
        {
            case 0: return Read((Data.Hint)value, source);
            case 1: return Read((Data.Level)value, source);
            case 2: return Read((Data.Options)value, source);
            case 3: return Read((Data.Package)value, source);
            case 4: return Read((Data.Root)value, source);
            case 5: return Read((Data.UserData)value, source);
            // A key outside 0 to 5 returns null without touching the reader.
            default: return null;
        }
    }
}
