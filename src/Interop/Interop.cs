/*
 * Cuts a time range out of a media file's first audio stream and renders it to a new file, using
 * the DirectShow editing timeline and a filter graph. Dexter.Timeline wraps the timeline object,
 * and its typed Node subclasses wrap the nodes it creates. Converter builds a timeline with one
 * group, one track and one source, and a shared render engine turns it into a graph to which a
 * file writer and the GigaWaD filter are added. ClassId supplies the COM class ids and creates the
 * filters, and KnownGuid maps GUID text back to field names. Every render in RenderFragment goes
 * through one background worker thread, so renders run one at a time and their exceptions reach
 * the caller.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Melvinor.AudioProcessing.Core;

using Interop.DexterTypeLib;
using Interop.QuartzTypeLib;

namespace Interop
{
    /// <summary>
    /// Thrown when a required COM filter cannot be created. The two static instances are built once
    /// and the same object is thrown each time, and the protected constructor limits other code to
    /// these instances or to subclasses.
    /// </summary>
    public class ActivatorException : Exception
    {
        public static readonly ActivatorException BinGigaWaDNotFound
            = new ActivatorException("GigaWaD not found!");
        public static readonly ActivatorException BinFileWriterNotFound
            = new ActivatorException("FileWriter not found!");

        protected ActivatorException(String msg)
            : base(msg)
        {
        }
    }
    /// <summary>
    /// Holds the COM class ids used to build graphs, each parsed once from the matching KnownGuid
    /// string.
    /// </summary>
    public class ClassId
    {
        public static readonly Guid FilterGraph = new Guid(KnownGuid.ObjFilterGraph);
        public static readonly Guid FileWriter = new Guid(KnownGuid.FilterFileWriter);
        public static readonly Guid GigaWaD = new Guid(KnownGuid.FilterGigaWaD);
        public static readonly Guid MPEGLayer3 = new Guid(KnownGuid.FilterMPEGLayer3);
        public static readonly Guid WaveParser = new Guid(KnownGuid.FilterWaveParser);
        public static readonly Guid WMDecoder = new Guid(KnownGuid.FilterWMDecoder);
        public static readonly Guid DMOWrapper = new Guid(KnownGuid.FilterDMOWrapper);
        public static readonly Guid WMASFReader = new Guid(KnownGuid.FilterWMASFReader);
        public static readonly Guid DMOCATEGORY_AUDIO_DECODER = new Guid(KnownGuid.DMOAudioDecoder);

        /// <summary>
        /// Resolves the COM class registered for the id and creates an instance through the
        /// runtime; RenderFragmentTh turns any failure here into an ActivatorException.
        /// </summary>
        public static object CoCreateInstance(Guid id)
        {
            return Activator.CreateInstance(Type.GetTypeFromCLSID(id));
        }
        /// <summary>
        /// System provided GUIDS
        /// </summary>
        public class KnownGuid
        {
            /// <summary>
            /// Maps a GUID back to the name of the public static string field that holds it. It
            /// reflects over this class and compares upper-cased text, so the lowercase entries
            /// below match too; a GUID that is not listed gives "Unknown".
            /// </summary>
            public static string ToString(Guid guid)
            {
                // Guid.ToString yields the hyphenated form without braces, the same layout as the
                // strings below.
                string strGuid = guid.ToString().ToUpper();
                FieldInfo[] all = typeof(KnownGuid)
                    .GetFields(BindingFlags.Static | BindingFlags.Public);
                foreach (FieldInfo fi in all)
                {
                    if (fi.FieldType == typeof(string))
                    {
                        string s = (fi.GetValue(null) as string).ToUpper();
                        if (s == strGuid)
                        {
                            return fi.Name;
                        }
                    }
                }
                return "Unknown";
            }
            #region MediaTypes
            /// <summary>
            /// These strings are compared as text and not as Guid values, so they must keep the
            /// hyphenated, brace-free layout; RenderFragmentTh compares an upper-cased major type
            /// directly against this upper-case entry.
            /// </summary>
            public static String MediaTypeAudio = "73647561-0000-0010-8000-00AA00389B71";
            public static String MediaTypeVideo = "73646976-0000-0010-8000-00AA00389B71";
            #endregion
            #region MediaSubtypes
            public static String MediaSubtypePCM = "00000001-0000-0010-8000-00AA00389B71";
            #endregion
            #region CLSID
            public static String ObjFilterGraph = "E436EBB3-524F-11CE-9F53-0020AF0BA770";
            public static String FilterFileWriter = "8596E5F0-0DA5-11D0-BD21-00A0C911CE86";
            public static String FilterGigaWaD = "F6A15207-7659-4174-81D0-BFFF7995E037";
            public static String FilterMPEGLayer3 = "38BE3000-DBF4-11D0-860E-00A024CFEF6D";
            public static String FilterWaveParser = "D51BD5A1-7548-11CF-A520-0080C77EF58A";
            public static String FilterWMDecoder = "2EEB4ADF-4578-4D10-BCA7-BB955F56320A";
            public static string FilterDMOWrapper = "94297043-bd82-4dfd-b0de-8177739c6d20";
            public static string FilterWMASFReader = "187463A0-5BB7-11D3-ACBE-0080C75E246E";
            public static string DMOAudioDecoder = "57f2db8b-e6bb-4513-9d43-dcd2a6593125";
            public static string FilterFileSourceA = "e436ebb5-524f-11ce-9f53-0020af0ba770";
            #endregion
            #region FORMAT
            public static string FormatWaveFormatEx = "05589f81-c356-11ce-bf01-00aa0055595a";
            public static string FormatMPEG1Audio = "E436EB87-524F-11CE-9F53-0020AF0BA770";
            #endregion
            #region SUBTYPE
            public static string SubtypeMPEG1AudioPayload = "00000050-0000-0010-8000-00aa00389b71";
            #endregion
        }
    }

    /// <summary>
    /// Groups the editing-timeline wrappers and the converter that renders a timeline to a file.
    /// </summary>
    public class Dexter
    {
        /// <summary>
        /// Empty class marshalled by reference as the media type argument of IFileSinkFilter; the
        /// shown caller passes null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AmMediaType
        {
        }

        /// <summary>
        /// Managed declaration of the file sink COM interface; because it derives from IUnknown,
        /// its methods must stay in the interface's vtable order.
        /// </summary>
        [ComImport]
        [Guid("A2104830-7C70-11CF-8BCE-00AA00A3F1A6")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IFileSinkFilter
        {
            void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string fn, [MarshalAs(UnmanagedType.LPStruct)] AmMediaType amt);
            void GetCurFile([MarshalAs(UnmanagedType.LPWStr)] out string fn, [MarshalAs(UnmanagedType.LPStruct)] AmMediaType amt);
        }

        /// <summary>
        /// Owns one timeline object; CreateObject makes empty nodes on it that callers then attach
        /// to it (groups) or to each other (tracks, sources).
        /// </summary>
        public class Timeline
        {
            AMTimeline _tm = new AMTimelineClass();

            public IAMTimelineObj CreateObject(TIMELINE_MAJOR_TYPE t)
            {
                IAMTimelineObj o = null;
                // The node comes back through the out parameter and is not yet attached to
                // anything.
                _tm.CreateEmptyNode(out o, t);
                return o;
            }
            public AMTimeline Data { get { return _tm; } }

            /// <summary>
            /// Wraps one timeline node. Point is the generic node interface used for attaching it,
            /// and Data or Get&lt;K&gt; reach another interface on the same COM object through an
            /// as cast, which yields null when the object does not implement it.
            /// </summary>
            public class Node<T>
                where T : class
            {
                protected IAMTimelineObj _o;
                public IAMTimelineObj Point { get { return _o; } }
                public T Data { get { return this.Get<T>(); } }
                public Node(Timeline tm, TIMELINE_MAJOR_TYPE t)
                {
                    _o = tm.CreateObject(t);
                }
                /// <summary>
                /// obtain Interop.DexterTypeLib.AMTimelineSrc instance to set source URL
                /// </summary>
                /// <typeparam name="K">Interop.DexterTypeLib.IAMTimeline{Group,Obj,Src,Track,Comp(?)} </typeparam>
                public K Get<K>() where K : class
                {
                    return _o as K;
                }
            }

            /// <summary>
            /// Source, Track and Group each fix the major type passed to the timeline, so Data
            /// returns the matching interface.
            /// </summary>
            public class Source : Node<IAMTimelineSrc>
            {
                public Source(Timeline tm) : base(tm, TIMELINE_MAJOR_TYPE.TIMELINE_MAJOR_TYPE_SOURCE) { }
            }
            public class Track : Node<IAMTimelineTrack>
            {
                public Track(Timeline tm) : base(tm, TIMELINE_MAJOR_TYPE.TIMELINE_MAJOR_TYPE_TRACK) { }
            }
            public class Group : Node<IAMTimelineGroup>
            {
                public Group(Timeline tm) : base(tm, TIMELINE_MAJOR_TYPE.TIMELINE_MAJOR_TYPE_GROUP) { }
            }
        }

        /// <summary>
        /// Renders a time slice of a media file to an output file; RenderFragment is the entry
        /// point and runs the work on the shared worker thread.
        /// </summary>
        public class Converter
        {
            /// <summary>
            /// Smallest accepted output size in bytes; a shorter result file is treated as an
            /// invalid input format.
            /// </summary>
            private const long MINWAVESIZE = 16000;

            /// <summary>
            /// Count of live Converter objects; the constructor raises it and the finalizer lowers
            /// it, both under the root lock.
            /// </summary>
            static int cnt = 0;
            static object root = new object();
            public Converter()
            {
                lock (root)
                {
                    cnt++;
                }
            }
            ~Converter()
            {
                lock (root)
                {
                    cnt--;
                }
            }
            private static void DumpAmInfo(_AMMediaType am)
            {
            }

            /// <summary>
            /// One render engine is created on first use and reused for every render, which is why
            /// each render starts by scrapping the previous graph.
            /// </summary>
            private static RenderEngineClass _staticRenderEngineClass = null;
            private static RenderEngineClass StaticRenderEngineClass
            {
                get {
                    if (_staticRenderEngineClass == null)
                    {
                        _staticRenderEngineClass = new RenderEngineClass();
                    }
                    return _staticRenderEngineClass;
                }
            }

            /// <summary>
            /// Single background thread that runs jobs one at a time. Execute hands over a job,
            /// wakes the thread through fgJob, waits on fgDone, and then rethrows on the calling
            /// thread any exception the job raised.
            /// </summary>
            private class OneThread
            {
                public delegate void Job();

                public AutoResetEvent fgDone = new AutoResetEvent(false);
                public AutoResetEvent fgJob = new AutoResetEvent(false);
                Job job;
                Thread th;
                Exception ex;

                public OneThread()
                {
                    // A background thread does not keep the process alive, so the endless Idle
                    // loop never blocks shutdown.
                    th = new Thread(Idle);
                    th.IsBackground = true;
                    th.Name = "OneThread";
                    th.Start();
                }
                private void Idle()
                {
                    while (true)
                    {
                        // Blocks until Execute posts a job; the AutoResetEvent lets one job
                        // through per Set.
                        fgJob.WaitOne();
                        // A placeholder error is set first and cleared only when the job returns
                        // normally, so the caller gets an exception whenever the job does not
                        // complete.
                        ex = new Exception("Undefined Internal?!");
                        try
                        {
                            job();
                            ex = null;
                        } catch (Exception e)
                        {
                            ex = e;
                        }
                        job = null;
                        fgDone.Set();
                    }
                }
                public void Execute(Job f)
                {
                    // Locking on the thread object serialises callers, because job, ex and both
                    // events are shared by all of them; without the lock a second caller could
                    // overwrite the job before the first one finished.
                    lock (th)
                    {
                        job = f;
                        fgJob.Set();
                        fgDone.WaitOne();
                        if (ex != null)
                        {
                            throw ex;
                        }
                    }
                }
            }
            /// <summary>
            /// One worker serves all Converter instances, so renders started from different
            /// instances never overlap.
            /// </summary>
            static OneThread ot = new OneThread();

            public void RenderFragment(string fn, string qn, double start, double len)
            {
                ot.Execute(() =>
                {
                    this.RenderFragmentTh(fn, qn, start, len);
                });
            }
            /// <summary>
            /// Builds the timeline and picks the first audio stream, then computes the span to cut.
            /// The render engine builds a graph that ends in the file writer for qn, the graph runs
            /// to completion, and a too-small result is rejected. start and len are in seconds, and
            /// a len of 0 or less means up to the end of the stream.
            /// </summary>
            public void RenderFragmentTh(string fn, string qn, double start, double len)
            {
                // TimeLine with only one source
                var tm = new Timeline();
                // A single group is added to the timeline, and the render engine later reads its
                // output pin as group 0.
                var g = new Timeline.Group(tm);
                var tt = g.Data;
                // 1 = audio group
                tt.SetMediaTypeForVB(1);
                tm.Data.AddGroup(g.Point);

                var t = new Timeline.Track(tm);
                // The track goes into the group's composition and the source later goes into the
                // track, giving a timeline with one source.
                g.Get<IAMTimelineComp>().VTrackInsBefore(t.Point, 0);

                var s = new Timeline.Source(tm);

                // MediaDet opens the file to enumerate its streams. The loop keeps the index of
                // the first stream whose major type text matches the audio media type, and i stays
                // -1 when there is none.
                var md = new MediaDetClass();
                md.Filename = fn;
                int i = -1, o;
                IMediaFilter imf;
                for (o = 0; o < md.OutputStreams; o++)
                {
                    md.CurrentStream = o;
                    var ischk_f = md.StreamMediaType.bFixedSizeSamples;
                    var ischk_c = md.StreamMediaType.bTemporalCompression;
                    System.Guid c_id = default(System.Guid);
                    if ((imf = md.Filter as IMediaFilter) != null)
                    {
                        imf.GetClassID(ref c_id);
                    }
                    DumpAmInfo(md.StreamMediaType);
                    if (i == -1)
                    {
                        var ams = md.StreamMediaType.majortype;
                        if (ams.ToString().ToUpper() == ClassId.KnownGuid.MediaTypeAudio)
                        {
                            i = o;
                        }
                    }
                }
                // A file without any audio stream is rejected as an invalid format.
                if (i == -1) {
                    throw Melvinor.AudioProcessing.FileFormats.FileFormatException.GenericInvalidFormat;
                }
                md.CurrentStream = i;
                // Example with a 10 s stream: start 2 and len 3 give dsm 5 and dss min(3, 8) = 3.
                // Len 0 gives dsm 12 and dss min(10, 8) = 8, the rest of the file. Start 9.5 with
                // len 0 gives 0.5, which is raised to the 1 s floor.
                double ds = md.StreamLength, dsm =
                start + (len > 0 ? len : ds);
                double dss = Math.Max(1, Math.Min(dsm - start, ds - start));
                // SetStartStop2 uses second as unit, not 100ns
                s.Point.SetStartStop2(0.0, dss);
                // fn - full file name
                s.Data.SetMediaName(fn);
                // The source occupies timeline time 0 to dss and plays media time start to start +
                // dss, which is what cuts the fragment out of the file.
                s.Data.SetMediaTimes2(start, (double)start + dss);
                t.Data.SrcAdd(s.Point);
                var rc = StaticRenderEngineClass;
                // ScrapIt discards the graph left on this shared engine by the previous render
                // before the new timeline is attached; ConnectFrontEnd then builds the graph's
                // front end from that timeline.
                rc.ScrapIt();
                rc.SetTimelineObject(tm.Data);
                rc.ConnectFrontEnd();
                IGraphBuilder gb;
                rc.GetFilterGraph(out gb);

                IPin ppinout;
                // Output pin of group 0, the only group built above.
                rc.GetGroupOutputPin(0, out ppinout);

                object fw = null;
                // Any failure to create the filter surfaces as the matching ActivatorException,
                // not as the underlying COM error.
                try
                {
                    fw = ClassId.CoCreateInstance(ClassId.FileWriter);
                }
                catch {
                    throw ActivatorException.BinFileWriterNotFound;
                }
                IFileSinkFilter fsf = fw as IFileSinkFilter;
                // The sink is pointed at qn before it joins the graph.
                fsf.SetFileName(qn, null);
                gb.AddFilter(fw as IBaseFilter, "FileSink");

                object w = null;
                try
                {
                    w = ClassId.CoCreateInstance(ClassId.GigaWaD);
                }
                catch {
                    throw ActivatorException.BinGigaWaDNotFound;
                }
                // Both filters are in the graph before Render is called, so rendering the group
                // output pin can connect through them rather than only through filters the graph
                // builder adds itself.
                gb.AddFilter(w as IBaseFilter, "GigaWaD");
                gb.Render(ppinout);

                IMediaControl mc = gb as IMediaControl;
                IMediaEvent me = gb as IMediaEvent;
                mc.Run();
                int p;
                // A timeout of -1 waits without limit until the graph reports completion; Stop is
                // reached only after that.
                me.WaitForCompletion(-1, out p);
                mc.Stop();

                // The written file must reach MINWAVESIZE bytes; anything shorter is reported as
                // an invalid format.
                var fi = new System.IO.FileInfo(qn);
                if (fi.Length < MINWAVESIZE)
                {
                    throw Melvinor.AudioProcessing.FileFormats.FileFormatException.GenericInvalidFormat;
                }
            }
        }
    }
}
