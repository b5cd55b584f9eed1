/*
 * Exception for a failed master data load; the caller passes the underlying error as the inner
 * exception.
 */
namespace Jallalio
{
    using System;

    /// <summary>
    /// マスタデータの読み込みに失敗したときに発生する例外
    /// </summary>
    public class LoadingMasterDataException : Exception
    {
        public LoadingMasterDataException(string msg, Exception inner)
            : base(msg, inner)
        {
        }
    }
}
