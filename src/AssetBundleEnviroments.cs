/*
 * Serializable settings for one environment: a storage bucket name and its access key pair, edited
 * in the Unity inspector and read only through get-only properties.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleEnviroments
{
    /// <summary>
    /// Unity stores enum fields as their integer values, so reordering these members changes which
    /// environment saved assets refer to.
    /// </summary>
    public enum AssetBundleEnvironment
    {
        Test,
        Production,
        Experimental,
    }

    [SerializeField]
    private AssetBundleEnvironment environment;

    [SerializeField]
    private string amazonBucket;

    [SerializeField]
    private string amazonAccessKey;

    [SerializeField]
    private string amazonSecretKey;

    public AssetBundleEnvironment Environment
    {
        get
        {
            return this.environment;
        }
    }

    public string AmazonBucket
    {
        get
        {
            return this.amazonBucket;
        }
    }

    public string AmazonAccessKey
    {
        get 
        {
            return this.amazonAccessKey;
        }
    }

    public string AmazonSecretKey
    {
        get
        {
            return this.amazonSecretKey;
        }
    }
}
