/*
 * Holds a static review-request method; calling it has no effect.
 */
using UnityEngine;


public class NativeReviewRequest
{
    public static void RequestReview()
    {
    }
}
