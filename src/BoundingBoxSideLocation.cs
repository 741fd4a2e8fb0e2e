namespace FCore.pelleria
{
    /// <summary>
    /// A point of a bounding box picked by three base-3 digits, X first, then Y, then Z; each digit is
    /// min (0), centre (1) or max (2) along that axis (see BoundingBox.GetAnchor). E.g. 14 = X centre,
    /// Y centre, Z max.
    /// </summary>
    public enum BoundingBoxSideLocation
    {
        XMinYMinZMin = 0,
        XMinYMinZCenter = 1,
        XMinYMinZMax = 2,
        XMinYCenterZMin = 3,
        XMinYCenterZCenter = 4,
        XMinYCenterZMax = 5,
        XMinYMaxZMin = 6,
        XMinYMaxZCenter = 7,
        XMinYMaxZMax = 8,
        XCenterYMinZMin = 9,
        XCenterYMinZCenter = 10,
        XCenterYMinZMax = 11,
        XCenterYCenterZMin = 12,
        XCenterYCenterZCenter = 13,
        XCenterYCenterZMax = 14,
        XCenterYMaxZMin = 15,
        XCenterYMaxZCenter = 16,
        XCenterYMaxZMax = 17,
        XMaxYMinZMin = 18,
        XMaxYMinZCenter = 19,
        XMaxYMinZMax = 20,
        XMaxYCenterZMin = 21,
        XMaxYCenterZCenter = 22,
        XMaxYCenterZMax = 23,
        XMaxYMaxZMin = 24,
        XMaxYMaxZCenter = 25,
        XMaxYMaxZMax = 26,
    }
}
