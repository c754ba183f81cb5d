/*
 * Holds one callback outcome: Success keeps a value and no error, Failure an error and the default
 * value. The private constructor makes these two factories the only way to build one.
 */
using System;

namespace ixvilor
{
    /// <summary>
    /// 回调结果：成功时带值，失败时带异常。
    /// </summary>
    public sealed class Result<T>
    {
        private Result(bool isSuccess, T? value, Exception? error)
        {
            IsSuccess = isSuccess;
            Value = value;
            Error = error;
        }

        public bool IsSuccess { get; }
        public T? Value { get; }
        public Exception? Error { get; }

        public static Result<T> Success(T value) => new Result<T>(true, value, null);
        public static Result<T> Failure(Exception error) => new Result<T>(false, default, error);
    }
}
