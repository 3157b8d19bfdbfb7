/*
 * Builds a sticker from dialog JSON whose sticker field is either a single file name with an
 * optional size or an array of such objects. Init fills a chain of nested Image children: a single
 * name goes into the top one and hides the rest, while an array fills one level per element. Each
 * load tries a prefab first and falls back to a sprite. A size of -1 means the asset's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Sticker : DialogItem {


    public static float StickerHeight(JSONObject data) {

        if (data["sticker"].IsString) {
            // A missing size gives -1, meaning native size, and larger values are capped at twice
            // DefaultCanvasWidth. For an array, only the first element's size counts.
            return Mathf.Clamp(data["size"] == null ? -1 : (int)data["size"].n, -1, DialogSeq.DefaultCanvasWidth * 2);
        } else {
            if (0 < data["sticker"].Count) {
                return Mathf.Clamp(data["sticker"][0]["size"] == null ? -1 : (int)data["sticker"][0]["size"].n, -1, DialogSeq.DefaultCanvasWidth * 2);
            }
        }
        return -1 ;
    }

    public void Init ( JSONObject dialogData ) {
        if ( dialogData [ "sticker" ].IsString ){

            string fileName = dialogData [ "sticker" ].str;
            // Width and height come from the same size value, but width is capped at
            // DefaultCanvasWidth and height at twice that, so a size above DefaultCanvasWidth
            // gives a narrower width than height.
            int sizeW = Mathf.Clamp(dialogData["size"] == null ? -1 : (int)dialogData["size"].n, -1, DialogSeq.DefaultCanvasWidth);
            int sizeH = Mathf.Clamp(dialogData["size"] == null ? -1 : (int)dialogData["size"].n, -1, DialogSeq.DefaultCanvasWidth * 2);

            this.img = this.transform.Find( "Image" ).GetComponent<Image>();
            this.img.gameObject.SetActive( this.LoadImage( fileName , sizeW , sizeH ) );
            
            // 入れ子になった `Image` はすべて非表示にする
            Transform level = this.img.transform;
            // In the single-name form, the nested Image levels below the first stay hidden.
            while ( ( level = level.Find ("Image" ) ) != null ) {
                level.gameObject.SetActive( false );
            }

        }
        else {
            JSONObject stickers = dialogData [ "sticker" ];
            int arrIndex = 0;
            Transform level = this.transform;
            // Each nested Image level takes the next array element. Levels beyond the array's
            // length are hidden, and elements beyond the last level are ignored.
            while ( ( level = level.Find( "Image" ) ) != null ) {
                this.img = level.GetComponent<Image>();
                if ( arrIndex < stickers.Count ) {
                    // A level is shown only when its load succeeds.
                    this.img.gameObject.SetActive( this.LoadImage( stickers [ arrIndex ] ) );
                }
                else {
                    this.img.gameObject.SetActive( false );
                }
                arrIndex++;
            }
        }
    }

    private bool LoadImage ( JSONObject sticker ) {
        string fileName = sticker [ "sticker" ].str;
        int sizeW = Mathf.Clamp(sticker["size"] == null ? -1 : (int)sticker["size"].n, -1, DialogSeq.DefaultCanvasWidth);
        int sizeH = Mathf.Clamp(sticker["size"] == null ? -1 : (int)sticker["size"].n, -1, DialogSeq.DefaultCanvasWidth*2);
        return this.LoadImage( fileName , sizeW , sizeH );
    }

    private bool LoadImage ( string fileName, int sizeW , int sizeH ) {

        var ui = AssetManager.GetPrefab( fileName );
        if ( ui != null ){
            var item = GameObject.Instantiate( ui );
            var rt = item.GetComponent<RectTransform>();
            // Passing false keeps the prefab's local layout relative to the image. Making it the
            // first sibling places it before the image's other children, including the nested
            // Image level.
            rt.SetParent ( this.img.transform , false );
            rt.SetAsFirstSibling();

            if ( sizeW == -1 ){
                sizeW = (int)rt.sizeDelta.x;
            }
            if ( sizeH == -1) {
                sizeH = (int)rt.sizeDelta.y;
            }

            // With a LayoutElement the size goes to its preferred width and height; otherwise it
            // is written directly to sizeDelta.
            LayoutElement le = this.img.GetComponent<LayoutElement>();
            if ( le != null ) {
                le.preferredWidth = sizeW;
                le.preferredHeight = sizeH;
            }
            else {
                this.img.GetComponent<RectTransform>().sizeDelta = new Vector2 ( sizeW , sizeH );
            }
            rt.sizeDelta = new Vector2( sizeW , sizeH );

            // The image's own graphic is disabled so only the prefab shows, while its GameObject
            // stays active as the prefab's parent.
            this.img.enabled = false;
            return true;
        }
        
        // With no prefab, a sprite is used instead; returning false when neither exists makes Init
        // hide the level.
        var spr = AssetManager.GetSprite( fileName );
        if (spr == null) {
            return false;
        }
        if ( sizeW == -1) {
            sizeW = (int)spr.rect.width;
        }
        if ( sizeH == -1 ){
            sizeH = (int)spr.rect.height;
        }

        LayoutElement _le = this.img.GetComponent<LayoutElement>();
        if (_le != null) {
            _le.preferredWidth = sizeW;
            _le.preferredHeight = sizeH;
        } else {
            this.img.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeW , sizeH);
        }
        this.img.sprite = spr;
        return (this.img.sprite != null );
    }

    /// <summary>
    /// The Image being filled; Init sets it for each level before calling LoadImage, which writes
    /// into it.
    /// </summary>
    private Image img;
}
