/*
 * Keeps one shared list of Revit built-in category identifiers that the workset manager sets
 * aside. Each entry is a raw negative integer cast to BuiltInCategory. The static initializer
 * builds the list once, on first use of the class, and every reader gets the same List instance.
 * The class has no methods, so this field is all it holds.
 */
using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace Soap.WorksetManager.Helpers
{
    /// <summary>
    /// Casting an int to an enum is not checked, so an id the loaded Revit API does not define
    /// still compiles and stays in the list as written; it just never equals a category read from a
    /// model. The field is public, static and mutable, so an Add or Remove anywhere changes it for
    /// every reader. Contains on a List scans entries in order, so a category that is not listed is
    /// compared against every entry before false comes back.
    /// </summary>
    public class PreDefineCategories
    {
        // Hiding unecessary categories
        public static List<BuiltInCategory> IgnoreBuiltInCategories = new List<BuiltInCategory>
        {
            (BuiltInCategory)(-2009042)
          , (BuiltInCategory)(-2009041)
          , (BuiltInCategory)(-2009039)
          , (BuiltInCategory)(-2009038)
          , (BuiltInCategory)(-2009037)
          , (BuiltInCategory)(-2009033)
          , (BuiltInCategory)(-2008221)
          , (BuiltInCategory)(-2008220)
          , (BuiltInCategory)(-2008198)
          , (BuiltInCategory)(-2006137)
          , (BuiltInCategory)(-2006136)
          , (BuiltInCategory)(-2006134)
          , (BuiltInCategory)(-2006132)
          , (BuiltInCategory)(-2005207)
          , (BuiltInCategory)(-2005206)
          , (BuiltInCategory)(-2005205)
          , (BuiltInCategory)(-2005203)
          , (BuiltInCategory)(-2005202)
          , (BuiltInCategory)(-2005201)
          , (BuiltInCategory)(-2003417)
          , (BuiltInCategory)(-2003416)
          , (BuiltInCategory)(-2003415)
          , (BuiltInCategory)(-2003414)
          , (BuiltInCategory)(-2003413)
          , (BuiltInCategory)(-2003412)
          , (BuiltInCategory)(-2003411)
          , (BuiltInCategory)(-2003403)
          , (BuiltInCategory)(-2001392)
          , (BuiltInCategory)(-2001391)
          , (BuiltInCategory)(-2001390)
          , (BuiltInCategory)(-2001268)
          , (BuiltInCategory)(-2001263)
          , (BuiltInCategory)(-2000949)
          , (BuiltInCategory)(-2000948)
          , (BuiltInCategory)(-2000947)
          , (BuiltInCategory)(-2000946)
          , (BuiltInCategory)(-2000920)
          , (BuiltInCategory)(-2000919)
          , (BuiltInCategory)(-2000221)
          , (BuiltInCategory)(-2000127)
          , (BuiltInCategory)(-2000123)
          , (BuiltInCategory)(-2000083)
          , (BuiltInCategory)(-2000833)
          , (BuiltInCategory)(-2009049)
          , (BuiltInCategory)(-2009047)
          , (BuiltInCategory)(-2009046)
          , (BuiltInCategory)(-2009045)
          , (BuiltInCategory)(-2009044)
          , (BuiltInCategory)(-2000537)
          , (BuiltInCategory)(-2000535)
          , (BuiltInCategory)(-2000200)
          , (BuiltInCategory)(-2001012)
          , (BuiltInCategory)(-2006265)
          , (BuiltInCategory)(-2006263)
          , (BuiltInCategory)(-2006248)
          , (BuiltInCategory)(-2006246)
          , (BuiltInCategory)(-2006245)
          , (BuiltInCategory)(-2006229)
          , (BuiltInCategory)(-2006225)
          , (BuiltInCategory)(-2006221)
          , (BuiltInCategory)(-2006219)
          , (BuiltInCategory)(-2006205)
          , (BuiltInCategory)(-2006204)
          , (BuiltInCategory)(-2006203)
          , (BuiltInCategory)(-2006202)
        };
    }
}
