using PelvaLia.Helpers;
using System.Collections.Generic;

namespace PelvaLia.Models
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class ResultData<T>
    {
        public bool IsSuccess { get; set; }

        public T Data { get; set; }

        public string Message { get; set; }

        public string MsgCode { get; set; }

        public MessageEntity MessageEntity { get; set; }

        public LoadMoreStatus LoadStatus { get; set; }
    }

    /// <summary>
    /// 接口错误信息（400）
    /// </summary>
    public class MessageEntity
    {
        public string MsgCode { get; set; }
    }

    /// <summary>
    /// 分页数据
    /// </summary>
    public class PagedList<T>
    {
        public List<T> ListData { get; set; } = new List<T>();

        public int RecordCount { get; set; }
    }
}
