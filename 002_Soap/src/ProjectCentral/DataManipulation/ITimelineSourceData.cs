/*
 * One timeline point: a time in UTC and local form, a double value, a series caption and an
 * untyped payload.
 */
using System;

namespace Soap.ProjectCentral.DataManipulation
{
    public interface ITimelineSourceData
    {
        DateTime DateTimeUtc { get; }
        DateTime DateTimeLocal { get; }
        double Value { get; }
        string SeriesCaption { get; }
        object Payload { get; }
    }
}
