/*
 * Base for tab pages inside an EditRadiatore that offers previous and next buttons cycling through
 * the parent's children. OnParentSet keeps a reference to the parent and a ChildAdded
 * subscription, and raises change notifications so the bound button texts, built from neighbour
 * page titles, refresh when the page is attached or tabs are added.
 */
using System;
using Xamarin.Forms;

using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public abstract class PrevNextContentPage : MyContentPage
    {
        private EditRadiatore editRadiatore;

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Unsubscribing from the previous parent first keeps a moved page from reacting to its
            // old tabs.
            if (this.editRadiatore != null)
                this.editRadiatore.ChildAdded -= OnChildAdded;

            // The cast throws if the page is placed under any other parent type; a null Parent
            // leaves the field null, and the buttons then do nothing.
            this.editRadiatore = (EditRadiatore)Parent;
            OnPropertyChanged("PrevButtonText");
            OnPropertyChanged("NextButtonText");
            if (this.editRadiatore != null)
                this.editRadiatore.ChildAdded += OnChildAdded;
        }

        void OnChildAdded(object sender, EventArgs args)
        {
            OnPropertyChanged("PrevButtonText");
            OnPropertyChanged("NextButtonText");
        }

        public string PrevButtonText
        {
            get
            {
                Page page = this.prevPage;
                return page == null ? null : ("< " + page.Title);
            }
        }

        public string NextButtonText
        {
            get
            {
                Page page = this.nextPage;
                return page == null ? null : (page.Title + " >");
            }
        }

        protected void PrevButtonClicked(object sender, EventArgs args)
        {
            Page page = this.prevPage;
            if (page != null) editRadiatore.SelectedItem = page;
        }

        protected void NextButtonClicked(object sender, EventArgs args)
        {
            Page page = this.nextPage;
            if (page != null) editRadiatore.SelectedItem = page;
        }

        Page prevPage
        {
            get
            {
                try
                {
                    Page page = null;
                    if (editRadiatore != null)
                    {
                        int currIndex = editRadiatore.Children.IndexOf(this);
                        // Index wraps: with three tabs, index 0 gives 2; with one tab the page is
                        // its own neighbour. If this page is missing, IndexOf's -1 gives -2, the
                        // indexer throws and the catch returns null.
                        int prevIndex = currIndex == 0 ? editRadiatore.Children.Count - 1 : currIndex - 1;
                        page = editRadiatore.Children[prevIndex];
                    }
                    return page;
                }
                catch(Exception e)
                {
                    LogManager.AddRow("prevPage error: " + e.Message);
                    return null;
                }
            }
        }

        Page nextPage
        {
            get
            {
                try
                {
                    Page page = null;
                    if (editRadiatore != null)
                    {
                        int currIndex = editRadiatore.Children.IndexOf(this);
                        // With three tabs, index 2 wraps to 0; a missing page (-1) points at the
                        // first tab.
                        int nextIndex = currIndex == editRadiatore.Children.Count - 1 ? 0 : currIndex + 1;
                        page = editRadiatore.Children[nextIndex];
                    }
                    return page;
                }
                catch(Exception e)
                {
                    LogManager.AddRow("nextPage error: " + e.Message);
                    return null;
                }
            }
        }

    }
}
