// Stands in for Interop.DexterTypeLib, the tlbimp of DirectShow Editing Services (qedit.dll): the timeline,
// MediaDet and the render engine that Interop.Dexter.Converter turns any sound file into a WAV file with,
// plus the two filters it creates by CLSID (the File Writer and the vendor's "GigaWaD" WAV writer).
// Decoding is handed on to NAudio and NLayer (SoundSource.cs); the graph is in QuartzTypeLib.cs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Interop.DirectShowStandIn;
using Interop.QuartzTypeLib;
using NAudio.Wave;
using HRESULT = Interop.WinAPI.HRESULT;

namespace Interop.DexterTypeLib
{
    public enum TIMELINE_MAJOR_TYPE
    {
        TIMELINE_MAJOR_TYPE_COMPOSITE = 1,
        TIMELINE_MAJOR_TYPE_TRACK = 2,
        TIMELINE_MAJOR_TYPE_SOURCE = 4,
        TIMELINE_MAJOR_TYPE_TRANSITION = 8,
        TIMELINE_MAJOR_TYPE_EFFECT = 16,
        TIMELINE_MAJOR_TYPE_GROUP = 128,
    }

    public interface IAMTimelineObj
    {
        void SetStartStop2(double start, double stop);
    }

    public interface IAMTimelineGroup
    {
        void SetMediaTypeForVB(int val);
    }

    public interface IAMTimelineComp
    {
        void VTrackInsBefore(IAMTimelineObj pVirtualTrack, int priority);
    }

    public interface IAMTimelineTrack
    {
        void SrcAdd(IAMTimelineObj pSource);
    }

    public interface IAMTimelineSrc
    {
        void SetMediaName(string bstrName);
        void SetMediaTimes2(double start, double stop);
    }

    public interface AMTimeline
    {
        void CreateEmptyNode(out IAMTimelineObj ppObj, TIMELINE_MAJOR_TYPE type);
        void AddGroup(IAMTimelineObj pGroup);
    }

    public class AMTimelineClass : AMTimeline
    {
        internal readonly List<TimelineNode> Groups = new List<TimelineNode>();

        public void CreateEmptyNode(out IAMTimelineObj ppObj, TIMELINE_MAJOR_TYPE type)
        {
            ppObj = new TimelineNode();
        }

        public void AddGroup(IAMTimelineObj pGroup)
        {
            Groups.Add((TimelineNode)pGroup);
        }
    }

    public struct _AMMediaType
    {
        public Guid majortype;
        public int bFixedSizeSamples;
        public int bTemporalCompression;
    }

    /// <summary>
    /// tells the streams of a file: one audio stream for a file the decoders know
    /// </summary>
    public class MediaDetClass
    {
        string _filename;
        bool _mpeg;
        double _length;

        public string Filename
        {
            get { return _filename; }
            set
            {
                using (var s = SoundSource.Open(value))
                {
                    _mpeg = s.IsMpeg;
                    _length = s.Length;
                }
                _filename = value;
            }
        }

        public int OutputStreams
        {
            get { return _filename == null ? 0 : 1; }
        }

        public int CurrentStream { get; set; }

        public _AMMediaType StreamMediaType
        {
            get
            {
                var mt = new _AMMediaType();
                mt.majortype = new Guid(ClassId.KnownGuid.MediaTypeAudio);
                mt.bFixedSizeSamples = _mpeg ? 0 : 1;
                return mt;
            }
        }

        public object Filter
        {
            get { return new SourceFilter(_mpeg ? ClassId.MPEGLayer3 : ClassId.WaveParser); }
        }

        public double StreamLength
        {
            get { return _length; }
        }
    }

    /// <summary>
    /// renders the first group of a timeline through a filter graph
    /// </summary>
    public class RenderEngineClass
    {
        AMTimelineClass _timeline;
        FilgraphManagerClass _graph;

        static RenderEngineClass()
        {
            ComClasses.Register(typeof(FileWriter), typeof(GigaWaD));
        }

        public void ScrapIt()
        {
            _timeline = null;
            _graph = null;
        }

        public void SetTimelineObject(AMTimeline pTimeline)
        {
            _timeline = (AMTimelineClass)pTimeline;
        }

        public void ConnectFrontEnd()
        {
            _graph = new FilgraphManagerClass();
        }

        public void GetFilterGraph(out IGraphBuilder ppFG)
        {
            ppFG = _graph;
        }

        public void GetGroupOutputPin(int group, out IPin ppRenderPin)
        {
            TimelineNode g = _timeline != null && group < _timeline.Groups.Count ? _timeline.Groups[group] : null;
            if (g == null || g.Children.Count == 0 || g.Children[0].Children.Count == 0)
                throw new COMException("The group has no source", (int)HRESULT.UnspecifiedError);
            ppRenderPin = new SourcePin(g.Children[0].Children[0]);
        }
    }
}

namespace Interop.DirectShowStandIn
{
    using Interop.DexterTypeLib;

    internal class TimelineNode : IAMTimelineObj, IAMTimelineGroup, IAMTimelineComp, IAMTimelineTrack, IAMTimelineSrc
    {
        public readonly List<TimelineNode> Children = new List<TimelineNode>();
        public double Start, Stop, MediaStart, MediaStop;
        public string MediaName;
        public int MediaType;

        public void SetStartStop2(double start, double stop)
        {
            Start = start;
            Stop = stop;
        }

        public void SetMediaTypeForVB(int val)
        {
            MediaType = val;
        }

        public void VTrackInsBefore(IAMTimelineObj pVirtualTrack, int priority)
        {
            Children.Insert(priority < 0 || priority > Children.Count ? Children.Count : priority, (TimelineNode)pVirtualTrack);
        }

        public void SrcAdd(IAMTimelineObj pSource)
        {
            Children.Add((TimelineNode)pSource);
        }

        public void SetMediaName(string bstrName)
        {
            MediaName = bstrName;
        }

        public void SetMediaTimes2(double start, double stop)
        {
            MediaStart = start;
            MediaStop = stop;
        }
    }

    /// <summary>
    /// output pin of a timeline group with one source
    /// </summary>
    internal class SourcePin : IPin
    {
        readonly TimelineNode _source;

        public SourcePin(TimelineNode source)
        {
            _source = source;
        }

        /// <summary>
        /// writes the source's media times as a 16-bit WAV file as long as its place on the timeline,
        /// silence where the media ends first
        /// </summary>
        public void WriteWave(string fn)
        {
            using (var src = SoundSource.Open(_source.MediaName))
            using (var w = new WaveFileWriter(fn, new WaveFormat(src.SampleRate, 16, src.Channels)))
            {
                src.Seek(_source.MediaStart);
                long media = (long)((_source.MediaStop - _source.MediaStart) * src.SampleRate) * src.Channels;
                long total = (long)((_source.Stop - _source.Start) * src.SampleRate) * src.Channels;
                var buf = new float[src.SampleRate * src.Channels];
                while (total > 0)
                {
                    int n = (int)Math.Min(buf.Length, total);
                    int got = media > 0 ? src.Read(buf, (int)Math.Min(n, media)) : 0;
                    Array.Clear(buf, got, n - got);
                    w.WriteSamples(buf, 0, n);
                    media -= got;
                    total -= n;
                }
            }
        }
    }

    internal class SourceFilter : IBaseFilter
    {
        readonly Guid _clsid;

        public SourceFilter(Guid clsid)
        {
            _clsid = clsid;
        }

        public void GetClassID(ref Guid pClassID)
        {
            pClassID = _clsid;
        }
    }

    [Guid("8596E5F0-0DA5-11D0-BD21-00A0C911CE86")]
    public class FileWriter : IBaseFilter, Interop.Dexter.IFileSinkFilter
    {
        string _fn;

        public void SetFileName(string fn, Interop.Dexter.AmMediaType amt)
        {
            _fn = fn;
        }

        public void GetCurFile(out string fn, Interop.Dexter.AmMediaType amt)
        {
            fn = _fn;
        }

        public void GetClassID(ref Guid pClassID)
        {
            pClassID = GetType().GUID;
        }
    }

    /// <summary>
    /// the vendor's WAV writer filter: the graph writes a WAV container when it holds one
    /// </summary>
    [Guid("F6A15207-7659-4174-81D0-BFFF7995E037")]
    public class GigaWaD : IBaseFilter
    {
        public void GetClassID(ref Guid pClassID)
        {
            pClassID = GetType().GUID;
        }
    }

    /// <summary>
    /// Makes Type.GetTypeFromCLSID find the stand-in's filters, as registering their DLLs does on Windows.
    /// Mono makes a COM type for a CLSID it meets first and keeps it in RuntimeType's table clsid_types;
    /// the stand-in's classes are entered there. Elsewhere (no such table) nothing is done.
    /// </summary>
    internal static class ComClasses
    {
        public static void Register(params Type[] classes)
        {
            FieldInfo fi = typeof(Type).Assembly.GetType("System.RuntimeType").GetField("clsid_types", BindingFlags.NonPublic | BindingFlags.Static);
            if (fi == null) return;
            lock (typeof(ComClasses))
            {
                var table = (Dictionary<Guid, Type>)fi.GetValue(null);
                if (table == null) fi.SetValue(null, table = new Dictionary<Guid, Type>());
                lock (table)
                {
                    foreach (Type t in classes)
                        table[t.GUID] = t;
                }
            }
        }
    }
}
