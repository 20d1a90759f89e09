// Stand-in for Interop.PowerPoint (the COM interop of the PowerPoint type library, whose namespace is the bare
// `PowerPoint`; PowerPoint is a host program that cannot be had): plain classes with the members the client
// calls. They keep the values they are given; a presentation has no slides. Running its slide show shows a blank
// window titled like PowerPoint's ("PowerPoint Slide Show - [<file>]"), which ppt_viewer finds
// (OfficeHelper.GetOfficeHwnd) and embeds; closing the presentation or Quit/Close of the application shuts it.
// HWND (PowerPoint's main window, which ppt_viewer hides) stays 0: there is no main window.
using System.IO;
using System.Windows.Forms;

namespace PowerPoint
{
    /// <summary>
    /// Presentations.Open makes a presentation whose slide-show settings keep the file name; only
    /// SlideShowSettings.Run opens the titled window, so closing a presentation or quitting before
    /// Run closes nothing.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowNextClickEventHandler(SlideShowWindow Wn, Effect nEffect);
    public delegate void EApplication_SlideShowOnNextEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowOnPreviousEventHandler(SlideShowWindow Wn);

    public class Application
    {
        public Application()
        {
            Presentations = new Presentations();
            Windows = new DocumentWindows(this);
            SlideShowWindows = new SlideShowWindows(this);
        }

        public MsoTriState Visible { get; set; }
        public int HWND { get; set; }
        public Presentations Presentations { get; private set; }
        public DocumentWindows Windows { get; private set; }
        public SlideShowWindows SlideShowWindows { get; private set; }

#pragma warning disable 67 // raised by PowerPoint only
        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        public event EApplication_SlideShowNextClickEventHandler SlideShowNextClick;
        public event EApplication_SlideShowOnNextEventHandler SlideShowOnNext;
        public event EApplication_SlideShowOnPreviousEventHandler SlideShowOnPrevious;
#pragma warning restore 67

        public void Activate() { }

        public void Quit()
        {
            // Only the last opened presentation is closed, whereas PowerPoint's Quit ends the
            // application and every presentation in it.
            Presentations.Opened?.Close();
        }

        public void Close()
        {
            Quit();
        }

        public void Dispose() { }
    }

    public class DocumentWindows
    {
        internal DocumentWindows(Application application) { Application = application; }

        public Application Application { get; private set; }
    }

    public class SlideShowWindows
    {
        internal SlideShowWindows(Application application) { Application = application; }

        public Application Application { get; private set; }
    }

    public class Presentations
    {
        internal _Presentation Opened { get; private set; }

        public _Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            // The file is never read and no flag is used, so a missing file still gives a
            // presentation, whereas PowerPoint's Open fails on it.
            return Opened = new _Presentation(FileName);
        }
    }

    public class _Presentation
    {
        internal _Presentation(string fileName)
        {
            Slides = new Slides();
            SlideShowSettings = new SlideShowSettings(fileName);
            SlideShowWindow = new SlideShowWindow(this);
        }

        public Slides Slides { get; private set; }
        public SlideShowSettings SlideShowSettings { get; private set; }
        public SlideShowWindow SlideShowWindow { get; private set; }
        public MsoTriState Saved { get; set; }

        public void NewWindow() { }

        public void Close()
        {
            SlideShowSettings.End();
        }
    }

    public class Slides
    {
        public int Count { get; set; }
    }

    public class SlideShowSettings
    {
        private readonly string fileName;
        private Form window;

        internal SlideShowSettings(string fileName) { this.fileName = fileName; }

        public MsoTriState LoopUntilStopped { get; set; }

        public void Run()
        {
            window = new Form { Text = "PowerPoint Slide Show - [" + Path.GetFileName(fileName) + "]" };
            window.Show();
        }

        internal void End()
        {
            window?.Close();
        }
    }

    public class SlideShowWindow
    {
        internal SlideShowWindow(_Presentation presentation) { View = new SlideShowView(presentation); }

        public SlideShowView View { get; private set; }
    }

    public class SlideShowView
    {
        private readonly _Presentation presentation;

        internal SlideShowView(_Presentation presentation)
        {
            this.presentation = presentation;
            CurrentShowPosition = 1;
        }

        public int CurrentShowPosition { get; set; }

        public void Next()
        {
            if (CurrentShowPosition < presentation.Slides.Count) CurrentShowPosition++;
        }

        public void Previous()
        {
            if (CurrentShowPosition > 1) CurrentShowPosition--;
        }
    }

    public class Effect
    {
    }
}
