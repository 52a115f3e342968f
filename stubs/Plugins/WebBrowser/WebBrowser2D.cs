// Stand-in for the Simple Web Browser plug-in's WebBrowser2D (SimpleWebBrowser): the browser component a page
// view refers to; the program uses none of its members.
using UnityEngine;

namespace SimpleWebBrowser
{
    public class WebBrowser2D : MonoBehaviour
    {
    }
}
