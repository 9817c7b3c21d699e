/*
 * Response filter that passes a response body through to the browser unchanged and hands a UTF-8
 * decoded copy of the same bytes to the callback given at construction.
 */
using System;
using System.IO;
using System.Text;
using CefSharp;

namespace Common.WebBrowser.Filters
{
    public class PassThruNotifyResponseFilter : IResponseFilter
    {
        private readonly Action<string> _onResponse;
        
        public PassThruNotifyResponseFilter(Action<string> onResponse)
        {
            _onResponse = onResponse;
        }

        public bool InitFilter()
        {
            return true;
        }

        /// <summary>
        /// Reports all of dataIn as read and returns Done in every path, so each chunk is handled
        /// in a single call.
        /// </summary>
        public FilterStatus Filter(Stream dataIn, out long dataInRead, Stream dataOut, out long dataOutWritten)
        {
            if (dataIn == null)
            {
                dataInRead = 0;
                dataOutWritten = 0;

                return FilterStatus.Done;
            }

            dataInRead = dataIn.Length;
            dataOutWritten = Math.Min(dataInRead, dataOut.Length);
            dataIn.CopyTo(dataOut);

            using (var reader = new StreamReader(dataIn, Encoding.UTF8))
            {
                // CopyTo left the position at the end of dataIn; without rewinding, ReadToEnd
                // would return an empty string.
                dataIn.Position = 0;
                var responseString = reader.ReadToEnd();
                _onResponse?.Invoke(responseString);
            }

            return FilterStatus.Done;
        }

        public void Dispose()
        {
        }
    }
}
