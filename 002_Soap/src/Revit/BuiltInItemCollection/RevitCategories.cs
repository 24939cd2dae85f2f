/*
 * Supplies two fixed tables that pair negative long keys with display names: a flat list, and a
 * dictionary that groups further pairs under string keys. Each table sits in a static field that
 * stays null until its public property is first read. That read calls the matching populate method
 * once, and every later read returns the cached object. The two tables are built independently, so
 * reading one never fills the other. No method takes input, so the contents depend only on the
 * literals written here.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure.StructuralSections;

using Autodesk.Revit.UI;

namespace Soap.Revit.BuiltInItemCollection
{
    /// <summary>
    /// Holds only static members, so every caller in the process shares the same two cached tables;
    /// instances carry no state of their own.
    /// </summary>
    public class RevitCategories
    {
        /// <summary>
        /// Backing store for CategoryList; null until the first read of that property, after which
        /// it holds the one list the getter hands out.
        /// </summary>
        static List<KeyValuePair<long, string>> categoryList;
        /// <summary>
        /// Returns the same list object on every read after the first, so an Add or Remove done by
        /// one caller is seen by all later callers; the KeyValuePair entries themselves are
        /// immutable structs and cannot be changed in place.
        /// </summary>
        public static List<KeyValuePair<long, string>> CategoryList
        {
            get
            {
                // Null is the only signal that the table has not been built yet;
                // PopulateCategoryList assigns the field before adding entries, so once it returns
                // this check fails and the literals are never added a second time.
                if (categoryList == null)
                    PopulateCategoryList();
                return categoryList;
            }
        }

        /// <summary>
        /// Builds the flat table of 43 pairs, added in alphabetical order of their names; List
        /// keeps insertion order, so readers see Air Terminals first and Windows last. A new pair
        /// has to be inserted at its alphabetical place to keep that order, and no key repeats
        /// here, so a search by key finds at most one match.
        /// </summary>
        private static void PopulateCategoryList()
        {
            categoryList = new List<KeyValuePair<long, string>>();

            categoryList.Add(new KeyValuePair<long, string>(-2008013L, "Air Terminals"));
            categoryList.Add(new KeyValuePair<long, string>(-2008126L, "Cable Tray Fittings"));
            categoryList.Add(new KeyValuePair<long, string>(-2001000L, "Casework"));
            categoryList.Add(new KeyValuePair<long, string>(-2000100L, "Columns"));
            categoryList.Add(new KeyValuePair<long, string>(-2008081L, "Communication Devices"));
            categoryList.Add(new KeyValuePair<long, string>(-2008128L, "Conduit Fittings"));
            categoryList.Add(new KeyValuePair<long, string>(-2008083L, "Data Devices"));
            // The same pair, -2002000L with Detail Items, is also in the "*" group of
            // DisciplinewiseCategoryList; the two tables are separate objects, so editing one does
            // not change the other.
            categoryList.Add(new KeyValuePair<long, string>(-2002000L, "Detail Items"));
            // Doors is one of four pairs here, with Generic Annotations, Imports in Families and
            // Railings, that no group of DisciplinewiseCategoryList contains. The flat list is
            // therefore not a subset of the grouped table, and the grouped table is not a subset
            // of it either, since Walls exists only in "ASI".
            categoryList.Add(new KeyValuePair<long, string>(-2000023L, "Doors"));
            categoryList.Add(new KeyValuePair<long, string>(-2008016L, "Duct Accessories"));
            categoryList.Add(new KeyValuePair<long, string>(-2008010L, "Duct Fittings"));
            // Electrical Equipment and the next pair, Electrical Fixtures, also make up the whole
            // "AE" group below, with the same keys.
            categoryList.Add(new KeyValuePair<long, string>(-2001040L, "Electrical Equipment"));
            categoryList.Add(new KeyValuePair<long, string>(-2001060L, "Electrical Fixtures"));
            categoryList.Add(new KeyValuePair<long, string>(-2001370L, "Entourage"));
            categoryList.Add(new KeyValuePair<long, string>(-2008085L, "Fire Alarm Devices"));
            categoryList.Add(new KeyValuePair<long, string>(-2000080L, "Furniture"));
            categoryList.Add(new KeyValuePair<long, string>(-2001100L, "Furniture Systems"));
            categoryList.Add(new KeyValuePair<long, string>(-2000150L, "Generic Annotations"));
            categoryList.Add(new KeyValuePair<long, string>(-2000151L, "Generic Models"));
            categoryList.Add(new KeyValuePair<long, string>(-2000196L, "Imports in Families"));
            categoryList.Add(new KeyValuePair<long, string>(-2008087L, "Lighting Devices"));
            categoryList.Add(new KeyValuePair<long, string>(-2001120L, "Lighting Fixtures"));
            categoryList.Add(new KeyValuePair<long, string>(-2000051L, "Lines"));
            categoryList.Add(new KeyValuePair<long, string>(-2003400L, "Mass"));
            categoryList.Add(new KeyValuePair<long, string>(-2001140L, "Mechanical Equipment"));
            categoryList.Add(new KeyValuePair<long, string>(-2008077L, "Nurse Call Devices"));
            categoryList.Add(new KeyValuePair<long, string>(-2001180L, "Parking"));
            categoryList.Add(new KeyValuePair<long, string>(-2008055L, "Pipe Accessories"));
            categoryList.Add(new KeyValuePair<long, string>(-2008049L, "Pipe Fittings"));
            categoryList.Add(new KeyValuePair<long, string>(-2001360L, "Planting"));
            categoryList.Add(new KeyValuePair<long, string>(-2001160L, "Plumbing Fixtures"));
            categoryList.Add(new KeyValuePair<long, string>(-2000126L, "Railings"));
            categoryList.Add(new KeyValuePair<long, string>(-2008079L, "Security Devices"));
            categoryList.Add(new KeyValuePair<long, string>(-2001260L, "Site"));
            categoryList.Add(new KeyValuePair<long, string>(-2001350L, "Specialty Equipment"));
            categoryList.Add(new KeyValuePair<long, string>(-2008099L, "Sprinklers"));
            // These five Structural pairs, through Structural Stiffeners, also appear in the "ASI"
            // group, which additionally holds Structural Rebar, Structural Rebar Couplers and
            // Walls.
            categoryList.Add(new KeyValuePair<long, string>(-2001330L, "Structural Columns"));
            categoryList.Add(new KeyValuePair<long, string>(-2009030L, "Structural Connections"));
            categoryList.Add(new KeyValuePair<long, string>(-2001300L, "Structural Foundations"));
            categoryList.Add(new KeyValuePair<long, string>(-2001320L, "Structural Framing"));
            categoryList.Add(new KeyValuePair<long, string>(-2001354L, "Structural Stiffeners"));
            categoryList.Add(new KeyValuePair<long, string>(-2008075L, "Telephone Devices"));
            categoryList.Add(new KeyValuePair<long, string>(-2000014L, "Windows"));
        }

        /// <summary>
        /// Backing store for DisciplinewiseCategoryList; it is filled lazily in the same way as
        /// categoryList but independently of it.
        /// </summary>
        static Dictionary<string, List<KeyValuePair<long, string>>> disciplinewiseCategoryList;
        /// <summary>
        /// Maps a string key to a list of pairs. Keys are case-sensitive because the dictionary
        /// uses the default string comparer, so "architecture" or "as" does not match. Indexing
        /// with an absent key throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, List<KeyValuePair<long, string>>> DisciplinewiseCategoryList
        {
            get
            {
                // Reading this property never touches categoryList, so a caller that needs both
                // tables triggers two separate builds.
                if (disciplinewiseCategoryList == null)
                    PopulateDisciplinewiseCategoryList();
                return disciplinewiseCategoryList;
            }
        }

        /// <summary>
        /// Creates 20 groups, each a freshly allocated list added under its own key. Dictionary.Add
        /// throws ArgumentException on a repeated key, so a new group needs a key not already used
        /// here; extra pairs for an existing key belong in that key's list.
        /// </summary>
        private static void PopulateDisciplinewiseCategoryList()
        {
            disciplinewiseCategoryList = new Dictionary<string, List<KeyValuePair<long, string>>>();

            // The variable list is reassigned to a new List for every group, and the dictionary
            // keeps the reference to each earlier list. Reusing one list with Clear between groups
            // would leave every key pointing at the same object, holding only the last group's
            // entries.
            var list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2000267L, "Assemblies"),

                    new KeyValuePair<long, string>(-2001055L, "Audio Visual Devices"),

                    new KeyValuePair<long, string>(-2002000L, "Detail Items"),

                    new KeyValuePair<long, string>(-2001049L, "Fire Protection"),

                    new KeyValuePair<long, string>(-2001043L, "Food Service Equipment"),

                    new KeyValuePair<long, string>(-2000151L, "Generic Models"),

                    new KeyValuePair<long, string>(-2000051L, "Lines"),

                    new KeyValuePair<long, string>(-2000833L, "<Path of Travel Lines>"),

                    new KeyValuePair<long, string>(-2003400L, "Mass"),

                    new KeyValuePair<long, string>(-2003413L, "Mass Exterior Wall"),

                    new KeyValuePair<long, string>(-2003403L, "Mass Floor"),

                    new KeyValuePair<long, string>(-2003415L, "Mass Glazing"),

                    new KeyValuePair<long, string>(-2003412L, "Mass Interior Wall"),

                    new KeyValuePair<long, string>(-2003417L, "Mass Opening"),

                    new KeyValuePair<long, string>(-2003414L, "Mass Roof"),

                    new KeyValuePair<long, string>(-2003416L, "Mass Skylight"),

                    new KeyValuePair<long, string>(-2003411L, "Mass Zone"),

                    new KeyValuePair<long, string>(-2001046L, "Medical Equipment"),

                    new KeyValuePair<long, string>(-2000269L, "Parts"),

                    new KeyValuePair<long, string>(-2001058L, "Signage"),

                    new KeyValuePair<long, string>(-2001039L, "Temporary Structures"),

                    new KeyValuePair<long, string>(-2001052L, "Vertical Circulation")

                };

            // The key is a literal asterisk string, stored and matched like any other key. This
            // group holds 22 pairs, including -2000833L, whose name is written with angle brackets
            // as "<Path of Travel Lines>".
            disciplinewiseCategoryList.Add("*", list);


            // Pairs in this group are not in alphabetical order; for example, Balusters follows
            // Planting and Roads follows Top Rails. Code that needs sorted names must sort them
            // itself.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001000L, "Casework"),

                    new KeyValuePair<long, string>(-2008173L, "Ceilings"),

                    new KeyValuePair<long, string>(-2000170L, "Curtain Panels"),

                    new KeyValuePair<long, string>(-2000340L, "Curtain Systems"),

                    new KeyValuePair<long, string>(-2000171L, "Curtain Wall Mullions"),

                    new KeyValuePair<long, string>(-2001370L, "Entourage"),

                    new KeyValuePair<long, string>(-2000080L, "Furniture"),

                    new KeyValuePair<long, string>(-2001100L, "Furniture Systems"),

                    new KeyValuePair<long, string>(-2000221L, "Multi-segmented Grid"),

                    new KeyValuePair<long, string>(-2001036L, "Hardscape"),

                    new KeyValuePair<long, string>(-2001180L, "Parking"),

                    new KeyValuePair<long, string>(-2001360L, "Planting"),

                    new KeyValuePair<long, string>(-2000127L, "Balusters"),

                    new KeyValuePair<long, string>(-2000947L, "Handrails"),

                    new KeyValuePair<long, string>(-2000948L, "Supports"),

                    new KeyValuePair<long, string>(-2000949L, "Terminations"),

                    new KeyValuePair<long, string>(-2000946L, "Top Rails"),

                    new KeyValuePair<long, string>(-2001220L, "Roads"),

                    new KeyValuePair<long, string>(-2001390L, "Fascias"),

                    new KeyValuePair<long, string>(-2001391L, "Gutters"),

                    new KeyValuePair<long, string>(-2001350L, "Specialty Equipment"),

                    new KeyValuePair<long, string>(-2001340L, "Topography"),

                    new KeyValuePair<long, string>(-2000014L, "Windows")

                };

            // Registers the 23 pairs above under "Architecture"; Casework, Furniture and Windows,
            // among others, match flat-list entries key for key.
            disciplinewiseCategoryList.Add("Architecture", list);


            // Ten pairs whose names begin with Analytical come first, then two runs of load pairs,
            // then Structural Trusses; the order is as written, not by key.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2009630L, "Analytical Beams"),

                    new KeyValuePair<long, string>(-2009633L, "Analytical Braces"),

                    new KeyValuePair<long, string>(-2009636L, "Analytical Columns"),

                    new KeyValuePair<long, string>(-2009639L, "Analytical Floors"),

                    new KeyValuePair<long, string>(-2009643L, "Analytical Foundation Slabs"),

                    new KeyValuePair<long, string>(-2009641L, "Analytical Isolated Foundations"),

                    new KeyValuePair<long, string>(-2009657L, "Analytical Links"),

                    new KeyValuePair<long, string>(-2009645L, "Analytical Nodes"),

                    new KeyValuePair<long, string>(-2009642L, "Analytical Wall Foundations"),

                    new KeyValuePair<long, string>(-2009640L, "Analytical Walls"),

                    new KeyValuePair<long, string>(-2005204L, "Structural Internal Loads"),

                    new KeyValuePair<long, string>(-2005207L, "Internal Area Loads"),

                    new KeyValuePair<long, string>(-2005206L, "Internal Line Loads"),

                    new KeyValuePair<long, string>(-2005205L, "Internal Point Loads"),

                    new KeyValuePair<long, string>(-2005200L, "Structural Loads"),

                    new KeyValuePair<long, string>(-2005203L, "Area Loads"),

                    new KeyValuePair<long, string>(-2005202L, "Line Loads"),

                    new KeyValuePair<long, string>(-2005201L, "Point Loads"),

                    new KeyValuePair<long, string>(-2009600L, "Structural Trusses")

                };

            // Stored under "Structure"; the Structural Columns, Foundations and Framing pairs of
            // the flat list are not in this group but in "ASI".
            disciplinewiseCategoryList.Add("Structure", list);


            // Air Terminals, Duct Accessories and Duct Fittings repeat flat-list pairs with the
            // same keys; Mechanical Equipment is not here but alone in "AMP".
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2008013L, "Air Terminals"),

                    new KeyValuePair<long, string>(-2008016L, "Duct Accessories"),

                    new KeyValuePair<long, string>(-2008010L, "Duct Fittings"),

                    new KeyValuePair<long, string>(-2008123L, "Duct Insulations"),

                    new KeyValuePair<long, string>(-2008124L, "Duct Linings"),

                    new KeyValuePair<long, string>(-2008160L, "Duct Placeholders"),

                    new KeyValuePair<long, string>(-2008015L, "Duct Systems"),

                    new KeyValuePair<long, string>(-2008000L, "Ducts"),

                    new KeyValuePair<long, string>(-2008020L, "Flex Ducts"),

                    new KeyValuePair<long, string>(-2008107L, "HVAC Zones"),

                    new KeyValuePair<long, string>(-2008220L, "Lining")

                };

            // Stored under "Mechanical"; a lookup with exactly that casing returns these 11 pairs.
            disciplinewiseCategoryList.Add("Mechanical", list);


            // Fourteen pairs; nine of them, from Cable Tray Fittings to Telephone Devices, also
            // appear in the flat list, while Cable Trays, Conduits and Wires do not.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2008126L, "Cable Tray Fittings"),

                    new KeyValuePair<long, string>(-2008130L, "Cable Trays"),

                    new KeyValuePair<long, string>(-2008081L, "Communication Devices"),

                    new KeyValuePair<long, string>(-2008128L, "Conduit Fittings"),

                    new KeyValuePair<long, string>(-2008132L, "Conduits"),

                    new KeyValuePair<long, string>(-2008083L, "Data Devices"),

                    new KeyValuePair<long, string>(-2008085L, "Fire Alarm Devices"),

                    new KeyValuePair<long, string>(-2008087L, "Lighting Devices"),

                    new KeyValuePair<long, string>(-2008212L, "MEP Fabrication Containment"),

                    new KeyValuePair<long, string>(-2008077L, "Nurse Call Devices"),

                    new KeyValuePair<long, string>(-2008079L, "Security Devices"),

                    new KeyValuePair<long, string>(-2008101L, "Switch System"),

                    new KeyValuePair<long, string>(-2008075L, "Telephone Devices"),

                    new KeyValuePair<long, string>(-2008039L, "Wires")

                };

            // Stored under "Electrical"; Electrical Equipment and Electrical Fixtures are in "AE"
            // and Lighting Fixtures is in "AEI", not here.
            disciplinewiseCategoryList.Add("Electrical", list);


            // Ten pairs; Pipe Accessories, Pipe Fittings and Sprinklers repeat flat-list pairs,
            // while Plumbing Fixtures lives alone in "AP".
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2000983L, "Analytical Pipe Connections"),

                    new KeyValuePair<long, string>(-2008050L, "Flex Pipes"),

                    new KeyValuePair<long, string>(-2008208L, "MEP Fabrication Pipework"),
                    
                    new KeyValuePair<long, string>(-2008055L, "Pipe Accessories"),

                    new KeyValuePair<long, string>(-2008049L, "Pipe Fittings"),

                    new KeyValuePair<long, string>(-2008122L, "Pipe Insulations"),

                    new KeyValuePair<long, string>(-2008161L, "Pipe Placeholders"),

                    new KeyValuePair<long, string>(-2008044L, "Pipes"),
                    
                    new KeyValuePair<long, string>(-2008043L, "Piping Systems"),

                    new KeyValuePair<long, string>(-2008099L, "Sprinklers")

                };

            // Stored under "Piping"; MEP Fabrication Pipework sits here, whereas the other MEP
            // Fabrication pairs are spread over "Electrical", "MP" and "MEP".
            disciplinewiseCategoryList.Add("Piping", list);


            // The largest group, 27 pairs. The blank lines between entries have no effect, because
            // the collection initializer reads only the comma-separated items.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2006130L, "Abutments"),

                    new KeyValuePair<long, string>(-2006202L, "Abutment Foundations"),

                    new KeyValuePair<long, string>(-2006203L, "Abutment Piles"),

                    new KeyValuePair<long, string>(-2006204L, "Abutment Walls"),

                    new KeyValuePair<long, string>(-2006205L, "Approach Slabs"),

                    new KeyValuePair<long, string>(-2001012L, "Alignments"),

                    new KeyValuePair<long, string>(-2006138L, "Bearings"),

                    new KeyValuePair<long, string>(-2006133L, "Bridge Cables"),

                    new KeyValuePair<long, string>(-2006135L, "Bridge Decks"),

                    new KeyValuePair<long, string>(-2006241L, "Bridge Framing"),

                    new KeyValuePair<long, string>(-2006134L, "Arches"),

                    new KeyValuePair<long, string>(-2006245L, "Cross Bracing"),


                    new KeyValuePair<long, string>(-2006246L, "Diaphragms"),

                    new KeyValuePair<long, string>(-2006137L, "Girders"),


                    new KeyValuePair<long, string>(-2006248L, "Trusses"),

                    new KeyValuePair<long, string>(-2006271L, "Expansion Joints"),

                    new KeyValuePair<long, string>(-2006131L, "Piers"),

                    new KeyValuePair<long, string>(-2006219L, "Pier Caps"),

                    new KeyValuePair<long, string>(-2006221L, "Pier Columns"),

                    new KeyValuePair<long, string>(-2006136L, "Pier Foundations"),

                    new KeyValuePair<long, string>(-2006225L, "Pier Piles"),

                    new KeyValuePair<long, string>(-2006132L, "Pier Towers"),

                    new KeyValuePair<long, string>(-2006229L, "Pier Walls"),

                    new KeyValuePair<long, string>(-2006274L, "Structural Tendons"),

                    new KeyValuePair<long, string>(-2006261L, "Vibration Management"),

                    new KeyValuePair<long, string>(-2006263L, "Vibration Dampers"),

                    new KeyValuePair<long, string>(-2006265L, "Vibration Isolators")
                };

            // Stored under "Infrastructure"; none of these pairs appears in the flat list.
            disciplinewiseCategoryList.Add("Infrastructure", list);


            // From here on the groups use short upper-case keys stored exactly as written, so
            // callers must pass the same strings, for example "AS" for these eight pairs.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2000100L, "Columns"),

                    new KeyValuePair<long, string>(-2000032L, "Floors"),
                    
                    new KeyValuePair<long, string>(-2001392L, "Slab Edges"),

                    new KeyValuePair<long, string>(-2000180L, "Ramps"),

                    new KeyValuePair<long, string>(-2000035L, "Roofs"),

                    new KeyValuePair<long, string>(-2000996L, "Shaft Openings"),

                    new KeyValuePair<long, string>(-2000120L, "Stairs"),

                    new KeyValuePair<long, string>(-2001327L, "Structural Beam Systems")
                };

            // Columns (-2000100L) here is a different key from Structural Columns (-2001330L) in
            // "ASI"; both names also occur in the flat list with those same keys.
            disciplinewiseCategoryList.Add("AS", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2008185L, "Analytical Spaces"),

                    new KeyValuePair<long, string>(-2008186L, "Analytical Surfaces")

                };

            // Stored under "AM". A group may hold as little as a single pair, as "AP", "AMP" and
            // "AEI" show below, so callers should not assume any minimum size.
            disciplinewiseCategoryList.Add("AM", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001040L, "Electrical Equipment"),

                    new KeyValuePair<long, string>(-2001060L, "Electrical Fixtures")

                };

            // Stored under "AE"; both pairs match the flat list exactly, as do the single pairs in
            // "AP", "AMP" and "AEI".
            disciplinewiseCategoryList.Add("AE", list);


            // A one-element group is still built as a List, so callers can treat every group the
            // same way.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001160L, "Plumbing Fixtures")
                };

            disciplinewiseCategoryList.Add("AP", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001260L, "Site"),

                    new KeyValuePair<long, string>(-2001263L, "Pads"),

                    new KeyValuePair<long, string>(-2001265L, "Property Lines")
                };

            // Site matches flat-list key -2001260L; Pads and Property Lines exist only in this
            // group.
            disciplinewiseCategoryList.Add("AI", list);


            // Fourteen pairs, not sorted by key; for example, -2009003L is followed by -2009039L,
            // and -2009017L comes near the end.
            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2009003L, "Structural Area Reinforcement"),

                    new KeyValuePair<long, string>(-2009039L, "Anchors"),

                    new KeyValuePair<long, string>(-2009041L, "Bolts"),

                    new KeyValuePair<long, string>(-2009045L, "Holes"),

                    new KeyValuePair<long, string>(-2009047L, "Modifiers"),

                    new KeyValuePair<long, string>(-2009042L, "Others"),

                    new KeyValuePair<long, string>(-2009038L, "Plates"),

                    new KeyValuePair<long, string>(-2009037L, "Profiles"),

                    new KeyValuePair<long, string>(-2009044L, "Shear Studs"),

                    new KeyValuePair<long, string>(-2009033L, "Symbol"),

                    new KeyValuePair<long, string>(-2009046L, "Welds"),

                    new KeyValuePair<long, string>(-2009017L, "Structural Fabric Areas"),

                    new KeyValuePair<long, string>(-2009016L, "Structural Fabric Reinforcement"),

                    new KeyValuePair<long, string>(-2009009L, "Structural Path Reinforcement")
                };

            // Stored under "SI"; Structural Rebar itself is not here but in "ASI".
            disciplinewiseCategoryList.Add("SI", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2008193L, "MEP Fabrication Ductwork"),

                    new KeyValuePair<long, string>(-2008221L, "Insulation"),

                    new KeyValuePair<long, string>(-2001001L, "System-Zones")
                };

            // Stored under "MP"; MEP Fabrication Ductwork is here, while Pipework is in "Piping",
            // Containment in "Electrical" and Hangers in "MEP".
            disciplinewiseCategoryList.Add("MP", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001330L, "Structural Columns"),

                    new KeyValuePair<long, string>(-2009030L, "Structural Connections"),
                    
                    new KeyValuePair<long, string>(-2001300L, "Structural Foundations"),

                    new KeyValuePair<long, string>(-2001320L, "Structural Framing"),

                    new KeyValuePair<long, string>(-2009000L, "Structural Rebar"),

                    new KeyValuePair<long, string>(-2009060L, "Structural Rebar Couplers"),

                    new KeyValuePair<long, string>(-2001354L, "Structural Stiffeners"),

                    new KeyValuePair<long, string>(-2000011L, "Walls")
                };

            // Stored under "ASI"; Walls (-2000011L) appears in no other group and not in the flat
            // list.
            disciplinewiseCategoryList.Add("ASI", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001140L, "Mechanical Equipment")
                };

            disciplinewiseCategoryList.Add("AMP", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2001120L, "Lighting Fixtures")
                };

            disciplinewiseCategoryList.Add("AEI", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2008203L, "MEP Fabrication Hangers"),

                    new KeyValuePair<long, string>(-2003600L, "Spaces")

                };

            // Stored under "MEP"; Spaces (-2003600L) here is a separate key from Analytical Spaces
            // (-2008185L) in "AM".
            disciplinewiseCategoryList.Add("MEP", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2003200L, "Areas"),

                    new KeyValuePair<long, string>(-2000160L, "Rooms")
                };

            // Stored under "AMEP"; Areas and Rooms are kept apart from Spaces in "MEP", so a
            // caller wanting all three must read both groups.
            disciplinewiseCategoryList.Add("AMEP", list);


            list = new List<KeyValuePair<long, string>>
                {
                    new KeyValuePair<long, string>(-2000537L, "Callouts"),

                    new KeyValuePair<long, string>(-2000535L, "Elevations"),
                    
                    new KeyValuePair<long, string>(-2000220L, "Grids"),
                    
                    new KeyValuePair<long, string>(-2000240L, "Levels"),

                    new KeyValuePair<long, string>(-2000083L, "Reference Lines"),

                    new KeyValuePair<long, string>(-2000896L, "Reference Planes"),

                    new KeyValuePair<long, string>(-2000200L, "Sections")
                };

            // The last of the 20 groups, seven pairs under "ASMEP". After this Add the dictionary
            // is complete, and the getter returns it as it stands on every later read.
            disciplinewiseCategoryList.Add("ASMEP", list);
        }
    }
}
