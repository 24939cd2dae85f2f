/*
 * Holds twenty nullable flags, each saying whether one kind of element must be kept out of a
 * group, and exposes them as properties that Newtonsoft.Json serializes under fixed names. An
 * instance can start with every flag null (parameterless constructor), with any subset set by name
 * (the optional-argument constructor), or with every flag true (GetDefault). AreEqual compares two
 * instances flag by flag and treats null as its own value. Every setter skips unchanged values, so
 * RaisePropertyChanged is called only on a real change, including during construction.
 */
using Newtonsoft.Json;
using System;

namespace Soap.Models;

/// <summary>
/// Which element types must not be placed inside a group.
/// </summary>
[Serializable]
public class GroupProtectionElementSelection : MVVM.NotifyPropertyBase
{
    /// <summary>
    /// Backing fields, one per property. Each field has three states: true, false and null.
    /// AreEqual and the setters keep null distinct from false, so callers must not assume null
    /// means false.
    /// </summary>
    private bool? _preventLevels;
    private bool? _preventInPlaceFamilies;
    private bool? _preventModelGroups;
    private bool? _preventDetailGroups;
    private bool? _preventCADImports;
    private bool? _preventRoomSeparationLines;
    private bool? _preventLineBasedFamilies;
    private bool? _preventDetailCategories;
    private bool? _preventDetailLines;
    private bool? _preventAnnotation;
    private bool? _preventGrids;
    private bool? _preventSpaceSeparationLine;
    private bool? _preventAreaBoundaryLine;
    private bool? _preventRevitLink;
    private bool? _preventImagesAndPDFs;
    private bool? _preventHostedElementsWithoutHost;
    private bool? _preventRooms;
    private bool? _preventReferencePlanes;
    private bool? _preventScopeBoxes;
    /// <summary>
    /// Adding a flag means adding a field, a property, a constructor parameter, a GetDefault entry
    /// and an AreEqual term; if the AreEqual term is left out, two selections that differ only in
    /// that flag compare equal.
    /// </summary>
    private bool? _preventShaftOpenings;

    /// <summary>
    /// Compares all twenty flags with the lifted == on bool?, so null == null is true but null ==
    /// false is false. For example, if one.PreventLevels is null and two.PreventLevels is false,
    /// the result is false even when every other flag matches. The &amp;&amp; chain stops at the
    /// first flag that differs.
    /// </summary>
    public static bool AreEqual(GroupProtectionElementSelection? one, GroupProtectionElementSelection? two)
    {
        // Only when both instances exist are the flags compared. Because this is a static method,
        // a null argument never causes a member access on null.
        if (one is not null && two is not null)
            return one.PreventLevels == two.PreventLevels &&
                   one.PreventCADImports == two.PreventCADImports &&
                   one.PreventDetailCategories == two.PreventDetailCategories &&
                   one.PreventDetailLines == two.PreventDetailLines &&
                   one.PreventAnnotation == two.PreventAnnotation &&
                   one.PreventRoomSeparationLines == two.PreventRoomSeparationLines &&
                   one.PreventLineBasedFamilies == two.PreventLineBasedFamilies &&
                   one.PreventDetailGroups == two.PreventDetailGroups &&
                   one.PreventModelGroups == two.PreventModelGroups &&
                   one.PreventGrids == two.PreventGrids &&
                   one.PreventSpaceSeparationLine == two.PreventSpaceSeparationLine &&
                   one.PreventAreaBoundaryLine == two.PreventAreaBoundaryLine &&
                   one.PreventReferencePlanes == two.PreventReferencePlanes &&
                   one.PreventRevitLink == two.PreventRevitLink &&
                   one.PreventImagesAndPDFs == two.PreventImagesAndPDFs &&
                   one.PreventHostedElementsWithoutHost == two.PreventHostedElementsWithoutHost &&
                   one.PreventRooms == two.PreventRooms &&
                   one.PreventInPlaceFamilies == two.PreventInPlaceFamilies &&
                   one.PreventScopeBoxes == two.PreventScopeBoxes &&
                   one.PreventShaftOpenings == two.PreventShaftOpenings;

        // Reached only when at least one argument is null. It returns true when both are null and
        // false when exactly one is, so a missing selection never equals an existing one, even one
        // whose flags are all null.
        return one is null && two is null;
    }

    /// <summary>
    /// Each call builds a new instance, so a caller can change the result without affecting later
    /// defaults. The object initializer runs after the parameterless constructor, so each
    /// assignment goes through a setter and moves its flag from null to true.
    /// </summary>
    internal static GroupProtectionElementSelection GetDefault()
    {
        // Default applies every flag.
        return new GroupProtectionElementSelection
        {
            PreventLevels                 = true,
            PreventInPlaceFamilies        = true,
            PreventModelGroups            = true,
            PreventDetailGroups           = true,
            PreventCADImports             = true,
            PreventRoomSeparationLines    = true,
            PreventLineBasedFamilies      = true,
            PreventDetailCategories       = true,
            PreventDetailLines            = true,
            PreventAnnotation             = true,
            PreventGrids                  = true,
            PreventSpaceSeparationLine    = true,
            PreventAreaBoundaryLine       = true,
            PreventRevitLink              = true,
            PreventImagesAndPDFs          = true,
            PreventHostedElementsWithoutHost = true,
            PreventRooms                  = true,
            PreventReferencePlanes        = true,
            PreventScopeBoxes             = true,
            PreventShaftOpenings          = true
        };
    }

    /// <summary>
    /// Leaves every flag null. A call with no arguments picks this overload over the all-optional
    /// one, because it needs no default values filled in. The object initializer in GetDefault uses
    /// it, and Json.NET uses a public parameterless constructor by default when it creates an
    /// instance.
    /// </summary>
    public GroupProtectionElementSelection()
    {
    }

    /// <summary>
    /// Lets a caller name only the flags it cares about. For example, new
    /// GroupProtectionElementSelection(preventLevels: true, preventGrids: false) gives
    /// PreventLevels true, PreventGrids false and all other flags null. At least one argument must
    /// be passed to select this overload over the parameterless one.
    /// </summary>
    public GroupProtectionElementSelection(bool? preventLevels = null,
                                           bool? preventInPlaceFamilies = null,
                                           bool? preventModelGroups = null,
                                           bool? preventDetailGroups = null,
                                           bool? preventCADImports = null,
                                           bool? preventRoomSeparationLines = null,
                                           bool? preventLineBasedFamilies = null,
                                           bool? preventDetailCategories = null,
                                           bool? preventDetailLines = null,
                                           bool? preventAnnotation = null,
                                           bool? preventGrids = null,
                                           bool? preventSpaceSeparationLine = null,
                                           bool? preventAreaBoundaryLine = null,
                                           bool? preventRevitLink = null,
                                           bool? preventImagesAndPDFs = null,
                                           bool? preventHostedElementsWithoutHost = null,
                                           bool? preventRooms = null,
                                           bool? preventReferencePlanes = null,
                                           bool? preventScopeBoxes = null,
                                           bool? preventShaftOpenings = null)
    {
        // The assignments go through the property setters rather than the fields. Since the fields
        // start null, null arguments return early, and only non-null ones call
        // RaisePropertyChanged while the object is still being built.
        PreventLevels                    = preventLevels;
        PreventInPlaceFamilies           = preventInPlaceFamilies;
        PreventModelGroups               = preventModelGroups;
        PreventDetailGroups              = preventDetailGroups;
        PreventCADImports                = preventCADImports;
        PreventRoomSeparationLines       = preventRoomSeparationLines;
        PreventLineBasedFamilies         = preventLineBasedFamilies;
        PreventDetailCategories          = preventDetailCategories;
        PreventDetailLines               = preventDetailLines;
        PreventAnnotation                = preventAnnotation;
        PreventGrids                     = preventGrids;
        PreventSpaceSeparationLine       = preventSpaceSeparationLine;
        PreventAreaBoundaryLine          = preventAreaBoundaryLine;
        PreventRevitLink                 = preventRevitLink;
        PreventImagesAndPDFs             = preventImagesAndPDFs;
        PreventHostedElementsWithoutHost = preventHostedElementsWithoutHost;
        PreventRooms                     = preventRooms;
        PreventReferencePlanes           = preventReferencePlanes;
        PreventScopeBoxes                = preventScopeBoxes;
        PreventShaftOpenings             = preventShaftOpenings;
    }

    /// <summary>
    /// The JSON key is a string literal equal to the property name, so renaming the C# property
    /// leaves the serialized key unchanged.
    /// </summary>
    [JsonProperty(PropertyName = "PreventLevels")]
    public bool? PreventLevels
    {
        // Returns the stored value as is, including null. No fallback to a default is applied
        // here.
        get => _preventLevels;
        set
        {
            // Nullable.Equals treats two nulls as equal and null versus false as different. For
            // example, changing null to false stores the new value and notifies, while setting
            // true over true returns before any notification.
            if (Nullable.Equals(_preventLevels, value)) return;
            _preventLevels = value;
            // nameof keeps the reported property name in step with the property if it is renamed.
            RaisePropertyChanged(nameof(PreventLevels));
        }
    }

    [JsonProperty(PropertyName = "PreventInPlaceFamilies")]
    public bool? PreventInPlaceFamilies
    {
        get => _preventInPlaceFamilies;
        set
        {
            // Same early-return rule as the other setters. Writing the current value again is a
            // no-op and produces no notification.
            if (Nullable.Equals(_preventInPlaceFamilies, value)) return;
            _preventInPlaceFamilies = value;
            RaisePropertyChanged(nameof(PreventInPlaceFamilies));
        }
    }

    [JsonProperty(PropertyName = "PreventModelGroups")]
    public bool? PreventModelGroups
    {
        get => _preventModelGroups;
        set
        {
            if (Nullable.Equals(_preventModelGroups, value)) return;
            _preventModelGroups = value;
            RaisePropertyChanged(nameof(PreventModelGroups));
        }
    }

    [JsonProperty(PropertyName = "PreventDetailGroups")]
    public bool? PreventDetailGroups
    {
        get => _preventDetailGroups;
        set
        {
            if (Nullable.Equals(_preventDetailGroups, value)) return;
            _preventDetailGroups = value;
            RaisePropertyChanged(nameof(PreventDetailGroups));
        }
    }

    [JsonProperty(PropertyName = "PreventCADImports")]
    public bool? PreventCADImports
    {
        get => _preventCADImports;
        set
        {
            // The field is written before RaisePropertyChanged is called, so a handler reading
            // PreventCADImports during the notification sees the new value.
            if (Nullable.Equals(_preventCADImports, value)) return;
            _preventCADImports = value;
            RaisePropertyChanged(nameof(PreventCADImports));
        }
    }

    [JsonProperty(PropertyName = "PreventRoomSeparationLines")]
    public bool? PreventRoomSeparationLines
    {
        get => _preventRoomSeparationLines;
        set
        {
            if (Nullable.Equals(_preventRoomSeparationLines, value)) return;
            _preventRoomSeparationLines = value;
            RaisePropertyChanged(nameof(PreventRoomSeparationLines));
        }
    }

    [JsonProperty(PropertyName = "PreventLineBasedFamilies")]
    public bool? PreventLineBasedFamilies
    {
        get => _preventLineBasedFamilies;
        set
        {
            if (Nullable.Equals(_preventLineBasedFamilies, value)) return;
            _preventLineBasedFamilies = value;
            RaisePropertyChanged(nameof(PreventLineBasedFamilies));
        }
    }

    [JsonProperty(PropertyName = "PreventDetailCategories")]
    public bool? PreventDetailCategories
    {
        get => _preventDetailCategories;
        set
        {
            if (Nullable.Equals(_preventDetailCategories, value)) return;
            _preventDetailCategories = value;
            RaisePropertyChanged(nameof(PreventDetailCategories));
        }
    }

    [JsonProperty(PropertyName = "PreventDetailLines")]
    public bool? PreventDetailLines
    {
        get => _preventDetailLines;
        set
        {
            if (Nullable.Equals(_preventDetailLines, value)) return;
            _preventDetailLines = value;
            RaisePropertyChanged(nameof(PreventDetailLines));
        }
    }

    [JsonProperty(PropertyName = "PreventAnnotation")]
    public bool? PreventAnnotation
    {
        get => _preventAnnotation;
        set
        {
            if (Nullable.Equals(_preventAnnotation, value)) return;
            _preventAnnotation = value;
            RaisePropertyChanged(nameof(PreventAnnotation));
        }
    }

    [JsonProperty(PropertyName = "PreventGrids")]
    public bool? PreventGrids
    {
        get => _preventGrids;
        set
        {
            if (Nullable.Equals(_preventGrids, value)) return;
            _preventGrids = value;
            RaisePropertyChanged(nameof(PreventGrids));
        }
    }

    /// <summary>
    /// From here on, the JSON key is built with nameof rather than a literal. Renaming any of these
    /// properties also renames its key, so data saved under the old key would not be read into the
    /// renamed property.
    /// </summary>
    [JsonProperty(PropertyName = nameof(PreventSpaceSeparationLine))]
    public bool? PreventSpaceSeparationLine
    {
        get => _preventSpaceSeparationLine;
        set
        {
            if (Nullable.Equals(_preventSpaceSeparationLine, value)) return;
            _preventSpaceSeparationLine = value;
            RaisePropertyChanged(nameof(PreventSpaceSeparationLine));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventAreaBoundaryLine))]
    public bool? PreventAreaBoundaryLine
    {
        get => _preventAreaBoundaryLine;
        set
        {
            if (Nullable.Equals(_preventAreaBoundaryLine, value)) return;
            _preventAreaBoundaryLine = value;
            RaisePropertyChanged(nameof(PreventAreaBoundaryLine));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventRevitLink))]
    public bool? PreventRevitLink
    {
        get => _preventRevitLink;
        set
        {
            // A null stored here is written to JSON as null unless serializer settings say
            // otherwise. On reading, a missing key leaves the field at the null set by the
            // parameterless constructor.
            if (Nullable.Equals(_preventRevitLink, value)) return;
            _preventRevitLink = value;
            RaisePropertyChanged(nameof(PreventRevitLink));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventImagesAndPDFs))]
    public bool? PreventImagesAndPDFs
    {
        get => _preventImagesAndPDFs;
        set
        {
            if (Nullable.Equals(_preventImagesAndPDFs, value)) return;
            _preventImagesAndPDFs = value;
            RaisePropertyChanged(nameof(PreventImagesAndPDFs));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventHostedElementsWithoutHost))]
    public bool? PreventHostedElementsWithoutHost
    {
        get => _preventHostedElementsWithoutHost;
        set
        {
            // As with every flag, setting null over an existing true or false counts as a change
            // and notifies, because Nullable.Equals compares the null to the stored value.
            if (Nullable.Equals(_preventHostedElementsWithoutHost, value)) return;
            _preventHostedElementsWithoutHost = value;
            RaisePropertyChanged(nameof(PreventHostedElementsWithoutHost));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventRooms))]
    public bool? PreventRooms
    {
        get => _preventRooms;
        set
        {
            if (Nullable.Equals(_preventRooms, value)) return;
            _preventRooms = value;
            RaisePropertyChanged(nameof(PreventRooms));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventReferencePlanes))]
    public bool? PreventReferencePlanes
    {
        get => _preventReferencePlanes;
        set
        {
            // Property order here doesn't match the order in AreEqual. That comparison is
            // order-independent, but keeping the lists aligned makes an omitted flag easier to
            // spot.
            if (Nullable.Equals(_preventReferencePlanes, value)) return;
            _preventReferencePlanes = value;
            RaisePropertyChanged(nameof(PreventReferencePlanes));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventScopeBoxes))]
    public bool? PreventScopeBoxes
    {
        get => _preventScopeBoxes;
        set
        {
            if (Nullable.Equals(_preventScopeBoxes, value)) return;
            _preventScopeBoxes = value;
            RaisePropertyChanged(nameof(PreventScopeBoxes));
        }
    }

    [JsonProperty(PropertyName = nameof(PreventShaftOpenings))]
    public bool? PreventShaftOpenings
    {
        get => _preventShaftOpenings;
        set
        {
            // Last of the twenty flags. Its setter follows the same compare, store, then notify
            // sequence as the others, and changing that order would let handlers see the old
            // value.
            if (Nullable.Equals(_preventShaftOpenings, value)) return;
            _preventShaftOpenings = value;
            RaisePropertyChanged(nameof(PreventShaftOpenings));
        }
    }
}
