namespace JalteVex.Garvavik {
    /// <summary>
    /// How a field or a collection's elements are stored in a package: as a primitive string
    /// (prim), as a PersistObject (obj) or as a PersistCollection (coll). unknown is the unset
    /// value of a collection descriptor. The values are written into saved packages, so their
    /// order must not change.
    /// </summary>
    public enum PersistDataType {
        unknown,
        prim,
        obj,
        coll
    }
}
