/*
 * HTTP helper component: GetData, UploadWWWData and GetWWWData start coroutines that send a
 * request with Unity's WWW class and wait for it. Each then calls a callback with a success flag,
 * the caller's tag and either the response text, the error text or an audio clip length. Query and
 * form data arrive as "key=value&key2=value2" text, and POST bodies are rebuilt from it as WWWForm
 * fields. GetPayInfo and GetLogin turn JSON replies into WeChatPayInfo and WeChatLogin.
 * PostRequest instead performs a blocking HttpWebRequest POST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace NetFrameWork
{
    public class WebRequest : MonoBehaviour
    {
        /// <summary>
        /// Static handle for callers; nothing in this class assigns it.
        /// </summary>
        public static WebRequest Instance;
        /// <summary>
        /// 支付回透过来的json解析
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public WeChatPayInfo GetPayInfo(string data)
        {
            return JsonUtility.FromJson<WeChatPayInfo>(data);
        }
        private IEnumerator SendGet(string _url, Action<bool, int, string> callback, string data = null, int tag = 0)
        {
            // Null or empty data leaves the URL as is. Otherwise data is appended as the query
            // string exactly as given, so values must already be URL-encoded.
            if (data != null && data != string.Empty)
            {
                _url = _url + "?" + data;
            }
            WWW getData = new WWW(_url);
            // Suspends until the request finishes; error is empty on success.
            yield return getData;
            if (string.IsNullOrEmpty(getData.error))
            {
                Debug.Log(getData.text);
                // The callback gets (true, tag, body) or (false, tag, error). tag is echoed back
                // so one callback can tell several requests apart.
                callback(true, tag, getData.text);
                getData.Dispose();
            }
            else
            {
                Debug.Log(getData.error);
                callback(false, tag, getData.error);
                getData.Dispose();
            }
        }
        private IEnumerator SendPost(string _url, Action<bool, int, string> callback, string data = null, int tag = 0)
        {
            // data like "a=1&b=2" becomes form fields a and b.
            WWWForm _wForm = GetRequestWWWForm(data);
            WWW postData = new WWW(_url, _wForm);
            yield return postData;
            if (string.IsNullOrEmpty(postData.error))
            {
                Debug.Log(postData.text);
                callback(true, tag, postData.text);
                postData.Dispose();
            }
            else
            {
                Debug.Log(postData.error);
                callback(false, tag, postData.error);
                postData.Dispose();
            }
            
        }
        /// <summary>
        /// 微信登陆回调透的json解析
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public WeChatLogin GetLogin(string data)
        {
            return JsonUtility.FromJson<WeChatLogin>(data);
        }
        /// <summary>
        /// post defaults to true, so a GET needs post set to false. Returns true as soon as the
        /// coroutine is scheduled, before any reply.
        /// </summary>
        public bool GetData(string url, Action<bool, int, string> callback, string data = null, int tag = 0, bool post = true)
        {
            if (post)
            {
                StartCoroutine(SendPost(url, callback, data, tag));
            }
            else
            {
                StartCoroutine(SendGet(url, callback, data, tag));
            }
            return true;
        }

        public AudioClip GetAudioClip(WWW www)
        {
            // Decodes the response as a streamed, non-3D MPEG audio clip.
            return www.GetAudioClip(false, true, AudioType.MPEG);
        }
        /// <summary>
        /// Alternates between 0 and 1 across uploads and becomes part of the uploaded name.
        /// </summary>
        private int voice_count;
        IEnumerator SendWWWGet(string _url, Action<bool, int, float> callback, string data = null, int tag = 0)
        {
            string url = _url;
            if (!_url.StartsWith("http"))
                url = "file://" + url;
            if (data != null && data != string.Empty)
            {
                url = url + "?" + data;
            }
            WWW getData = new WWW(url);
            yield return getData;
            if (string.IsNullOrEmpty(getData.error))
            {
                AudioClip clip = GetAudioClip(getData);
                // The clip is played through RecordMgr, and its length in seconds goes to the
                // callback.
                RecordMgr.playRecord(clip);
                callback(true, tag, clip.length);
            }
            else
            {
                Debug.Log(getData.error);
                callback(false, tag, 0);
                getData.Dispose();
            }
            // Local files are deleted after the attempt, whether it succeeded or failed; remote
            // URLs are left alone.
            if (!_url.StartsWith("http"))
                IOManager.Instance.DeleteFile(_url);
        }
        IEnumerator SendFilePost(string _url, long guid, Action<bool, int, string> callback, string file = null, int tag = 0)
        {
            WWWForm _wForm = new WWWForm();
            // The name is guid_count_filename, e.g. guid 42, count 0 and file /tmp/v.amr give
            // 42_0_v.amr.
            _wForm.AddField("name",string.Empty+guid+"_"+ voice_count+"_"+ Path.GetFileName(file));
            // Trace: 0 is used and becomes 1; 1 is used, becomes 2 and resets to 0. So names
            // alternate between _0_ and _1_.
            voice_count++;
            if (voice_count > 1)
                voice_count = 0;
            // The file's bytes are read through IOManager and sent under the field name file.
            _wForm.AddBinaryData("file", IOManager.Instance.ReadFile(file));
            WWW postData = new WWW(_url, _wForm);
            yield return postData;
            if (string.IsNullOrEmpty(postData.error))
            {
                callback(true, tag, postData.text);
                postData.Dispose();
            }
            else
            {
                callback(false, tag, postData.error);
                postData.Dispose();
            }

        }
        public bool UploadWWWData(string url, long guid, Action<bool, int, string> callback, string data = null, int tag = 0)
        {
            // data is the local file path, which SendFilePost receives as file.
            StartCoroutine(SendFilePost(url, guid, callback, data, tag));
            return true;
        }
        public bool GetWWWData(string url, Action<bool, int, float> callback, string data = null, int tag = 0)
        {
            StartCoroutine(SendWWWGet(url, callback, data, tag));
            return true;
        }
        /// <summary>
        /// Runs synchronously on the calling thread until the whole response is read. The callback
        /// fires before returning, with the same text that is returned. A null param sends nothing
        /// and reports (false, tag, ""). A failing request throws out of GetResponse without
        /// calling the callback.
        /// </summary>
        private string PostRequest(string url, Action<bool, int, string> callback, string param = null, int tag = 0)
        {
            if (param != null)
            {
                //表单内容是ASCII编码的二进制数据流
                byte[] bts = new ASCIIEncoding().GetBytes(param);

                HttpWebRequest post_req = (HttpWebRequest)System.Net.WebRequest.Create(url);

                post_req.Method = "POST";
                post_req.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the number of bytes written to the stream below.
                post_req.ContentLength = bts.Length;

                Stream post_stream = post_req.GetRequestStream();
                post_stream.Write(bts, 0, bts.Length);
                post_stream.Close();

                //获取响应对象
                HttpWebResponse post_res = (HttpWebResponse)post_req.GetResponse();
                StreamReader post_sr = new StreamReader(post_res.GetResponseStream(), Encoding.UTF8);

                //读取响应流中的数据
                string post_data = post_sr.ReadToEnd();
                post_sr.Close();
                callback(true, tag, post_data);
                return post_data;
            }
            callback(false, tag, string.Empty);
            return string.Empty;
        }

        protected WWWForm GetRequestWWWForm(string content)
        {
            WWWForm form = new WWWForm();

            if (String.IsNullOrEmpty(content))
            {
                return form;
            }

            string[] contentSegments = content.Split('&');

            if (contentSegments.Length <= 0)
            {
                return form;
            }

            foreach (string kv in contentSegments)
            {
                // Only the first '=' splits: "a=1=2" gives a with value "1", and the rest is
                // dropped. A lone "flag" gives flag with "". Values are added without URL
                // decoding.
                string[] singleKeyVal = kv.Split('=');

                if (singleKeyVal.Length <= 1)
                {
                    form.AddField(singleKeyVal[0], String.Empty);
                }
                else
                {
                    form.AddField(singleKeyVal[0], singleKeyVal[1]);
                }

            }

            return form;
        }

        protected Dictionary<string, string> GetRequestParams(string content)
        {
            // Returns null, not an empty dictionary, for null or empty content.
            if (String.IsNullOrEmpty(content))
                return null;
            string[] contentSegments = content.Split('&');
            if (contentSegments.Length <= 0)
                return null;

            Dictionary<string, string> paramsDict = new Dictionary<string, string>();
            foreach (string kv in contentSegments)
            {
                string[] singleKeyVal = kv.Split('=');
                // Dictionary.Add throws ArgumentException on a repeated key, e.g. "a=1&a=2", while
                // the WWWForm version accepts repeats.
                if (singleKeyVal.Length <= 1)
                    paramsDict.Add(singleKeyVal[0], String.Empty);
                else
                    paramsDict.Add(singleKeyVal[0], singleKeyVal[1]);
            }
            return paramsDict;
        }
    }

}
