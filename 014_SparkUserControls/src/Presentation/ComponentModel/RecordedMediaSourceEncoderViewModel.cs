/*
 * Exposes the stream given to Initialize a second time, as an IRecordedStream, after the base
 * class has handled it. The as cast makes RecordedStream null whenever the stream is not a
 * recorded one.
 */
using System.Linq.Expressions;
using Topics.Radical.ComponentModel.Messaging;
using Spark.DAL;
using Spark.Client.Sdk;
using Spark.Utils;
using Spark.Utils.Services;
using Spark.UserControls.Presentation.ComponentModel;
using log4net;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class RecordedMediaSourceEncoderViewModel : MediaSourceEncoderViewModel
    {
        public RecordedMediaSourceEncoderViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // The initial value is produced by a lambda returning null, so RecordedStream reads as
            // null until Initialize runs.
            this.SetInitialPropertyValue(() => RecordedStream, () => { return null; });
        }

        public override void Initialize(IStream stream)
        {
            base.Initialize(stream);
            this.RecordedStream = stream as IRecordedStream;
        }

        public IRecordedStream RecordedStream
        {
            get { return this.GetPropertyValue(() => RecordedStream); }
            protected set
            {
                this.SetPropertyValue(() => RecordedStream, value);
            }
        }
    }
}
