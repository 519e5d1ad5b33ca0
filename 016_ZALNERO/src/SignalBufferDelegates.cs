/// <summary>
/// A signal block was generated or is ready to be played.
/// </summary>
internal delegate void BufferReadyHandler(double[] block);

/// <summary>
/// A generated block was queued; its data is handed on to mirrors of the queue.
/// </summary>
internal delegate void BlockProcessedDelegate(double[] block);

/// <summary>
/// The queue of generated blocks was cleared or ran empty.
/// </summary>
internal delegate void QueueClearedHandler();

/// <summary>
/// The stream holds enough captured blocks to be read.
/// </summary>
internal delegate void StreamBufferedDeleagte();
