[
  {
    "Key": "_RS_Dark_ThemeStyle2",
    "Styles": {
      "LEVEL0": { "NormalStyle": { "Background": "#222222" }, "SelectedStyle": { "Background": "#5A5A5A" } },
      "LEVEL1": { "NormalStyle": { "Background": "#393939" }, "SelectedStyle": { "Background": "#5A5A5A" } },
      "LEVEL2": { "NormalStyle": { "Background": "#393939" }, "SelectedStyle": { "Background": "#5A5A5A" } },
      "LEVEL3": { "NormalStyle": { "Background": "#393939" }, "SelectedStyle": { "Background": "#5A5A5A" } }
    }
  }
];
