[
  {
    "Key": "_RS_Normal_Style1",
    "Styles": {
      "Tree": {
        "NormalStyle": {
          "Background": "#FFFFFF",
          "BorderTopString": "0px solid #FFFFFF",
          "BorderRightString": "0px solid #FFFFFF",
          "BorderBottomString": "1px solid #EEEEEE"
        },
        "SelectedStyle": {
          "Background": "#DDEEFF",
          "BorderTopString": "1px solid #3399FF",
          "BorderRightString": "1px solid #3399FF",
          "BorderBottomString": "1px solid #3399FF"
        }
      }
    }
  }
];
