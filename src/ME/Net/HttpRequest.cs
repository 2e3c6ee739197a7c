/*
 * Fetches a URL with WWW and reports the outcome once. OnRequest starts the fetch and the timer,
 * and the caller polls isDone and then calls OnResponse. OnResponse records a timeout, an error or
 * the body text, disposes the WWW and raises Responsed. OnDestroy clears all state, subscribers
 * included.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ME.Net
{
    public class HttpRequest
    {
        private string _url;
        private WWW _www;
        private bool _fail;
        private string _text;
        private float _timeout;
        private float _time_start;
        private EventHandler _responsed;

        public event EventHandler Responsed {
            // Synchronized accessors lock the instance while the delegate changes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _responsed += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _responsed -= value; }
        }

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }

        public float timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public bool isDone {
            // Also true before OnRequest, after OnResponse, and once the timeout passes even if
            // the download is still running.
            get { return IsTimeout() || _www == null || _www.isDone; }
        }

        public bool isError {
            get { return _fail; }
        }

        public string text {
            get { return _text; }
        }

        private bool IsTimeout()
        {
            // A timeout of zero or less means no limit; with timeout 5 and a start at 10.0, this
            // is true from 15.0.
            return _timeout > 0 && (Time.realtimeSinceStartup - _time_start >= _timeout);
        }

        public void OnRequest()
        {
            _time_start = Time.realtimeSinceStartup;
            // The timer restarts on every call, but a running WWW is kept. An earlier request's
            // failure does not carry over to this one.
            _fail = false;
            if (_www == null)
                _www = new WWW(_url);
        }

        public void OnDestroy()
        {
            if (_www != null) {
                _www.Dispose();
                _www = null;
            }

            _fail = false;
            _text = null;
            _url = null;
            _responsed = null;
        }

        public void OnResponse()
        {
            if (IsTimeout()) {
                _fail = true;
            }
             
            if (_www != null) {
                if (_fail) {
                    _text = "timeout";
                }
                else {
                    // On an error the text keeps its previous value and only isError is set.
                    if (_www.error != null) {
                        if (Debug.isDebugBuild)
                            Debug.LogError(String.Format("{0}: {1}", _www.error, _www.url));
                        _fail = true;
                    }
                    else {
                        _text = _www.text;
                    }
                }

                _www.Dispose();
                _www = null;
            }

            if (_responsed != null)
                _responsed(this, EventArgs.Empty);
        }
    }
}
