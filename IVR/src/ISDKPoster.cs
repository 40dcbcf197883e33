/*
 * Handles server requests one at a time. PostToServer queues each built request, and Update starts
 * the next DoPost only after the previous one, including its handler, has finished. The component
 * must be in the scene, because its Awake registers the instance that ISDK posts through.
 */
using System.Collections;
using System.Collections.Generic;
using IVR.MiniJSON;
using UnityEngine;


namespace IVR
{
    public class ISDKPoster : MonoBehaviour
    {
        private static ISDKPoster m_Instance = null;
        public static ISDKPoster Instance
        {
            get
            {
                // Unlike ISDK, no instance is created on demand here; until an Awake has run,
                // callers get null.
                if( null == m_Instance )
                {
                    Debug.LogError( "There is no ISDKPoster in scene!" );
                    return null;
                }
                return m_Instance;
            }
        }

        private Queue mQueue;
        private bool bBusy;


        public void Awake()
        {
            m_Instance = this;
            mQueue = new Queue();
            bBusy = false;
        }

        public void Update()
        {
            // bBusy keeps handling to one request at a time, in the order they were queued.
            if( false == bBusy && mQueue.Count > 0 )
            {
                bBusy = true;
                QueuedPost message = mQueue.Dequeue() as QueuedPost;
                Debug.Log( "ISDK : Post [" + message.type + "] to server [" + message.post.url + "] !" );
                StartCoroutine( DoPost( message.post, message.handler, message.type ) );
            }
        }

        public void PostToServer( ISDK.PostMsgType eType, WWW postRequest, ISDKHandler handler )
        {
            QueuedPost message = new QueuedPost( eType, postRequest, handler );
            mQueue.Enqueue( message );
        }

        public IEnumerator DoPost( WWW postRequest, ISDKHandler handler , ISDK.PostMsgType eType )
        {
            yield return postRequest;

            // On a transport error a logout gets no handler call and so no callback. Every other
            // type reaches the handler with null text and null headers.
            if( null != postRequest.error )
            {
                Debug.LogError( "ISDK : Request Error :" + postRequest.error );
                if( ISDK.PostMsgType.PMT_LOGOUT == eType )
                {
                    // 有时候并不要求Logout操作成功
                }
                else
                {
                    
                    yield return handler.RespondHandler( eType, null, null ); // 返回 null将会调用错误回调函数.
                }
            }
            else
            {
                yield return handler.RespondHandler( eType, postRequest.text, postRequest.responseHeaders );
            }

            yield return null;

            // Clearing the flag last keeps the next request waiting until the handler, including
            // any per-item list parsing, has fully run.
            bBusy = false; // 这行代码必须在所有代码执行后执行
        }

        private class QueuedPost
        {
            public ISDK.PostMsgType type;
            public WWW post;
            public ISDKHandler handler;
            public QueuedPost( ISDK.PostMsgType type, WWW post, ISDKHandler handler )
            {
                this.type = type;
                this.post = post;
                this.handler = handler;
            }
        };


    }
}
