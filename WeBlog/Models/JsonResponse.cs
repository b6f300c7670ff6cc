/*
 * Shape of the JSON replies from the controllers' AJAX actions: a success flag, a message and an
 * optional result.
 */
namespace WeBlog.Models
{
    public class JsonResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }
}
