/*
 * Copies a file asynchronously in 64 KB chunks, reporting the running byte total after each chunk
 * and honouring cancellation. CopyAsync opens both files and hands the streams to the CopyToAsync
 * extension, which runs the read-write loop. Nested finally blocks dispose the destination before
 * the source.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    public static class FileHelper
    {
        public static async Task CopyAsync(string sourceFileName, string destinationFileName,
            bool overwrite, Action<long> progress, CancellationToken cancellationToken)
        {
            FileStream source = null;
            FileStream dest = null;

            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // FileShare.ReadWrite lets the source be read while another process still has it
                // open for writing.
                source = File.Open(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    // Without overwrite, CreateNew makes this open throw if the destination
                    // already exists, before any bytes are copied.
                    dest = File.Open(destinationFileName,
                        overwrite ? FileMode.Create : FileMode.CreateNew);
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    // The Action<long> argument matches no Stream instance overload, so this call
                    // resolves to the extension method below.
                    await (source.CopyToAsync(dest, progress, cancellationToken));
                }
                finally
                {
                    dest?.Dispose();
                }
            }
            finally
            {
                source?.Dispose();
            }
        }

        public static async Task CopyToAsync(this Stream source, Stream destination, 
            Action<long> progress, CancellationToken cancellationToken)
        {
            var bytes = new byte[64 * 1024];
            var totalBytesCopied = 0L;
            int bytesRead;
            // The loop ends when ReadAsync returns 0 at end of stream, so an empty source writes
            // nothing and progress is never called.
            while ((bytesRead = await source.ReadAsync(bytes, 0, bytes.Length, cancellationToken).ConfigureAwait(false)) > 0)
            {
                await destination.WriteAsync(bytes, 0, bytesRead, cancellationToken).ConfigureAwait(false);
                totalBytesCopied += bytesRead;
                // Progress receives the cumulative count, not the chunk size: a 150 KB file
                // reports 65536, 131072, then 153600.
                progress?.Invoke(totalBytesCopied);
            }
        }
    }
}
