/*
 * Splits an ObjectGroup into two BoundingBox2 values returned as a Tuple.
 */
using FCore.objects;
using System;

internal interface IStlSplitter
{
    Tuple<BoundingBox2, BoundingBox2> Split(ObjectGroup group);
}
