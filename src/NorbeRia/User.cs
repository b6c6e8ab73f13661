/*
 * Holds one read-only social profile: the constructor stores the platform tag, id, name, picture
 * URL and email, and properties expose them unchanged.
 */
using UnityEngine;

namespace NorbeRia
{
    // 각종 친구 정보를 담는 스크립트 
    public class User
    {
        /// <summary>
        /// Values are stored exactly as passed, including null. The empty-string field defaults are
        /// always overwritten here.
        /// </summary>
        public User(string socialType, string id, string name, string imageUrl, string email)
        {
            m_socialType = socialType;
            m_id = id;
            m_name = name;
            m_imageUrl = imageUrl;
            m_email = email;
        }

        public string SocialType
        {
            get
            {
                return m_socialType;
            }
        }

        public string Id
        {
            get
            {
                return m_id;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public string ImageUrl
        {
            get
            {
                return m_imageUrl;
            }
        }

        public string Email
        {
            get
            {
                return m_email;
            }
        }

        private string m_id = string.Empty;
        private string m_name = string.Empty;
        private string m_imageUrl = string.Empty;
        private string m_email = string.Empty;
        private string m_socialType = string.Empty;
    }

}
