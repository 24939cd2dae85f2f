/*
 * Supplies values to condition evaluation through a base class whose virtual getters all throw
 * InvalidOperationException. A caller may therefore ask a provider only for the kind of value that
 * provider overrides. Each subclass wraps a delegate that takes the ConditionEvaluationContext and
 * overrides one getter to invoke it; the document provider overrides two. Values are computed at
 * each call from the context rather than stored. Each constructor rejects a null main delegate
 * with ArgumentNullException.
 */
using Autodesk.Revit.DB;
using Soap.License;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.NestedCondition.Evaluation
{
    //Used to get int/double/string values from doc/element/store...
    public class EvaluationValueProvider
    {
        /// <summary>
        /// The default getters throw, so asking for the wrong kind of value fails immediately.
        /// Example: calling GetDouble on an IntValueProvider throws InvalidOperationException.
        /// </summary>
        public virtual int GetInt(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual long GetLong(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual double GetDouble(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual string GetString(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual LicenseInfo GetLicenseInfo(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual Document GetDocument(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual Element GetSelectedElement(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }

        public virtual List<long> GetLongList(ConditionEvaluationContext context)
        {
            throw new InvalidOperationException();
        }
    }

    public class IntValueProvider : EvaluationValueProvider
    {
        /// <summary>
        /// Func can be replaced after construction; the null check runs only in the constructor.
        /// </summary>
        public Func<ConditionEvaluationContext, int> Func { get; set; }

        public IntValueProvider(Func<ConditionEvaluationContext, int> func)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
        }

        /// <summary>
        /// Invokes the delegate on every call, so the result follows the context passed in and is
        /// never cached here.
        /// </summary>
        public override int GetInt(ConditionEvaluationContext context)
        {
            return Func(context);
        }
    }

    public class StringValueProvider : EvaluationValueProvider
    {
        public Func<ConditionEvaluationContext, string> Func { get; set; }

        public StringValueProvider(Func<ConditionEvaluationContext, string> func)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
        }

        public override string GetString(ConditionEvaluationContext context)
        {
            return Func(context);
        }
    }

    public class DoubleValueProvider : EvaluationValueProvider
    {
        public Func<ConditionEvaluationContext, double> Func { get; set; }

        public DoubleValueProvider(Func<ConditionEvaluationContext, double> func)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
        }

        public override double GetDouble(ConditionEvaluationContext context)
        {
            return Func(context);
        }
    }

    public class LongValueProvider : EvaluationValueProvider
    {
        public Func<ConditionEvaluationContext, long> Func { get; set; }

        public LongValueProvider(Func<ConditionEvaluationContext, long> func)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
        }

        public override long GetLong(ConditionEvaluationContext context)
        {
            return Func(context);
        }
    }

    public class LicenseInfoProvider : EvaluationValueProvider
    {
        public Func<ConditionEvaluationContext, LicenseInfo> Func { get; set; }

        public LicenseInfoProvider(Func<ConditionEvaluationContext, LicenseInfo> func)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
        }

        public override LicenseInfo GetLicenseInfo(ConditionEvaluationContext context)
        {
            return Func(context);
        }
    }

    /// <summary>
    /// Overrides both GetDocument and GetSelectedElement, each backed by its own delegate.
    /// </summary>
    public class DocumentElementProvider : EvaluationValueProvider
    {
        public Func<ConditionEvaluationContext, Document> Func { get; set; }
        public Func<ConditionEvaluationContext, Element> SelectedElementFunc { get; set; }

        /// <summary>
        /// Only the document delegate is required; the selected-element delegate is optional and
        /// defaults to null.
        /// </summary>
        public DocumentElementProvider(Func<ConditionEvaluationContext, Document> func, Func<ConditionEvaluationContext, Element> selectedElementFunc = null)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
            SelectedElementFunc = selectedElementFunc;
        }

        public override Document GetDocument(ConditionEvaluationContext context)
        {
            return Func(context);
        }

        public override Element GetSelectedElement(ConditionEvaluationContext context)
        {
            return SelectedElementFunc(context);
        }
    }

    /// <summary>
    /// Returns whatever list the delegate produces, with no copying or filtering in this class.
    /// </summary>
    public class LongListProvider : EvaluationValueProvider
    {
        public Func<ConditionEvaluationContext, List<long>> Func { get; set; }

        public LongListProvider(Func<ConditionEvaluationContext, List<long>> func)
        {
            if (func == null)
                throw new ArgumentNullException();
            Func = func;
        }

        public override List<long> GetLongList(ConditionEvaluationContext context)
        {
            return Func(context);
        }
    }
}
