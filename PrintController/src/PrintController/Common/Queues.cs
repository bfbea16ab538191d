using System.Collections.Concurrent;
using System.Collections.Generic;
using RequestObject;
using ResponseObject;
using SharedObject;

namespace PrintController.Common
{
    /// <summary>
    /// リクエストキュー: filled by the request receiver's pipe thread, emptied by the main thread.
    /// </summary>
    public class RequestQueue
    {
        private ConcurrentQueue<Request> queue = new ConcurrentQueue<Request>();

        public void ClearAllQueue()
        {
            Request request;
            while (queue.TryDequeue(out request)) { }
        }

        public void EnqueueRequest(Request request)
        {
            queue.Enqueue(request);
        }

        /// <summary>
        /// request is null when the queue is empty.
        /// </summary>
        public void DequeueRequest(out Request request)
        {
            queue.TryDequeue(out request);
        }

        public int Count()
        {
            return queue.Count;
        }
    }

    /// <summary>
    /// レスポンスキュー: each response with the SO it goes to.
    /// </summary>
    public class ResponseQueue
    {
        private ConcurrentQueue<KeyValuePair<Response, SoInformation>> queue = new ConcurrentQueue<KeyValuePair<Response, SoInformation>>();

        public void ClearAllQueue()
        {
            KeyValuePair<Response, SoInformation> response;
            while (queue.TryDequeue(out response)) { }
        }

        public void EnqueueResponse(KeyValuePair<Response, SoInformation> response)
        {
            queue.Enqueue(response);
        }

        /// <summary>
        /// response.Key is null when the queue is empty.
        /// </summary>
        public void DequeueResponse(out KeyValuePair<Response, SoInformation> response)
        {
            queue.TryDequeue(out response);
        }
    }

    /// <summary>
    /// 電文レスポンスキュー
    /// </summary>
    public class ResponseTelegramQueue
    {
        private ConcurrentQueue<Telegram> queue = new ConcurrentQueue<Telegram>();

        public void ClearAllQueue()
        {
            Telegram telegram;
            while (queue.TryDequeue(out telegram)) { }
        }

        public void EnqueueResponseTelegram(Telegram telegram)
        {
            queue.Enqueue(telegram);
        }

        /// <summary>
        /// telegram is null when the queue is empty.
        /// </summary>
        public void DequeueResponseTelegram(out Telegram telegram)
        {
            queue.TryDequeue(out telegram);
        }
    }
}
