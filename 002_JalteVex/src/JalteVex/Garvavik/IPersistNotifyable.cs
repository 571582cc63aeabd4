namespace JalteVex.Garvavik {
    /// <summary>
    /// Told by PersistableDataEncoder before its fields are read (PreDataGet) and after all of
    /// them, collections included, have been read (PostDataGet).
    /// </summary>
    public interface IPersistEncodeNotifyable {
        void PreDataGet();
        void PostDataGet();
    }

    /// <summary>
    /// Told by PersistedDataDecoder before its fields are set (PreDataSet) and after all of them,
    /// collections included, have been set (PostDataSet).
    /// </summary>
    public interface IPersistDecodeNotifyable {
        void PreDataSet();
        void PostDataSet();
    }

    /// <summary>
    /// Told once the whole package has been encoded (EncodeComplete) or decoded (DecodeComplete),
    /// after every object of the graph has been handled.
    /// </summary>
    public interface IPersistCompleteNotifyable {
        void EncodeComplete();
        void DecodeComplete();
    }
}
