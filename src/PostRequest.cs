using System;

/// <summary>
/// An HTTP POST of a text body that reports only the answer's text, or the error.
/// </summary>
public class PostRequest
{
    public Action<string> OnComplete;
    public Action<string> OnError;

    public static PostRequest Make(string url, string body)
    {
        PostRequest postRequest = new PostRequest();
        Request request = Request.Make(url, body);
        request.OnComplete += r =>
        {
            if (postRequest.OnComplete != null)
            {
                postRequest.OnComplete(r.www.text);
            }
        };
        request.OnError += r =>
        {
            if (postRequest.OnError != null)
            {
                postRequest.OnError(r.www.error);
            }
        };

        return postRequest;
    }
}
