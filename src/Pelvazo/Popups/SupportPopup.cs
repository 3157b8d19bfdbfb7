/*
 * Support popup whose buttons open a web page. The first two also store a link name in Data and
 * close with Accept. The third leaves the popup open and Data unchanged.
 */
using UnityEngine;
using SolnoTec.UI;

namespace Pelvazo.Popups
{
    public class SupportPopup : PopupDefault
    {
        public string Data { get; private set; }

        public void Link1()
        {
            Application.OpenURL("http://www.support.example/");
            LinkSelected("link1");
        }

        public void Link2()
        {
            Application.OpenURL("http://www.support.example/");
            LinkSelected("link2");
        }

        public void Link3()
        {
            Application.OpenURL("http://www.support.example/");
        }

        private void LinkSelected(string link)
        {
            Data = link;
            ReturnState = PopupReturnState.Accept;
            Close();
        }
    }
}
