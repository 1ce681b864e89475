/*
 * Connects the asynchronous MediaCodec callback to delegates. It passes through input-buffer,
 * output-buffer and format-change events with their codec, buffer index and info arguments
 * unchanged.
 */
using Android.Media;
using System;

namespace GartaRo {
    public class EncoderCallback : MediaCodec.Callback
    {
        public Action<MediaCodec, int, MediaCodec.BufferInfo> OutputBufferAvailable;
        public Action<MediaCodec, int> InputBufferAvailable;
        public Action<MediaCodec, MediaFormat> OutputFormatChanged;
     
         public override void OnInputBufferAvailable(MediaCodec codec, int index)
        {
            InputBufferAvailable?.Invoke(codec, index);
        }

        /// <summary>
        /// Codec errors are accepted here and no delegate is raised for them, so subscribers never
        /// learn of them.
        /// </summary>
        public override void OnError(MediaCodec codec, MediaCodec.CodecException e)
        {
        }

        public override void OnOutputFormatChanged(MediaCodec codec, MediaFormat format)
        {
            OutputFormatChanged?.Invoke(codec, format);
        }

        public override void OnOutputBufferAvailable(MediaCodec codec, int index, MediaCodec.BufferInfo info)
        {
             OutputBufferAvailable?.Invoke(codec, index, info);
        }
    }
}
